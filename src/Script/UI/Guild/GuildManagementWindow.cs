/*
 * Guild management frame with the Info, Request and Board tabs. init builds a TabHelper over the
 * "toggle" children, caches the side background, line, experience bar and close button, and then
 * sets the layout through Init. Tab changes flow out through onChangeTab, which
 * GuildManagementUIManager also subscribes to.
 */
using UnityEngine;
using Script.UI.Common;
using Script.Data.Enum;
using Script.UI.Base;
using Script.UI.Guild.Data;

namespace Script.UI.Guild{
    public class GuildManagementWindow : WindowObject {
		TabHelper<E_GuildManagementTab> tabHelper;
		UIButtonHelper btnClose;

		GuildContentExpBar expBar;

		UISprite sideBg;
		GameObject goLine;

		/// <summary>
		/// This property wraps tabHelper.onChangedTab, so += here reads that delegate, combines it
		/// and writes it back. tabHelper must exist first, which init ensures by creating it before
		/// any use.
		/// </summary>
		public System.Action<E_GuildManagementTab> onChangeTab{
			get { return tabHelper.onChangedTab; }
			set { tabHelper.onChangedTab	= value; }
		}

        protected override void init()
        {
			tabHelper	= new TabHelper<E_GuildManagementTab>(GetUIContainer.Get<Transform>("toggle").gameObject);
			tabHelper.FindChildsInToggleHelper();

			sideBg		= GetUIContainer.Get<UISprite>("sideBG");
			goLine		= GetUIContainer.Get<Transform>("line").gameObject;
			expBar		= GetUIContainer.Get<GuildContentExpBar>("expBar");
			btnClose	= GetUIContainer.Get<UIButtonHelper>("btnClose");

			EventDelegate.Add(btnClose.onClick, () => {
				GuildManagementUIManager.DestroyUI();
			});

			onChangeTab	+= (tab) =>{
				goLine.SetActive(tab == E_GuildManagementTab.Info);
			};

			Init();
        }

        protected override void destroy()
        {
			
        }

        protected override void overrideShowWindow(bool show)
        {

        }

        protected override void onLocalize()
        {
			tabHelper.GetToggle(E_GuildManagementTab.Info).DefaultText		= LocalUtil.ToText(E_LocalizeKey.A1182);
			tabHelper.GetToggle(E_GuildManagementTab.Request).DefaultText	= LocalUtil.ToText(E_LocalizeKey.A450);
			tabHelper.GetToggle(E_GuildManagementTab.Board).DefaultText		= LocalUtil.ToText(E_LocalizeKey.A1198);
        }

		void Init(){
			//Test Code
			bool isMaster	= true;

			// The master layout uses a 600-high side background and shows the experience bar.
			// Otherwise the background is 645 high, the bar is hidden, the Request tab is selected
			// and the tab row is hidden.
			if (isMaster) {
				sideBg.height = 600;
				expBar.SetActive(true);
			} else {
				sideBg.height = 645;
				expBar.SetActive(false);

				tabHelper.SelectTab(E_GuildManagementTab.Request);
				tabHelper.SetActive(false);
			}
				
		}
    }
}
