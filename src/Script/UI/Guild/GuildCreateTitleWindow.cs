/*
 * Title bar of the guild creation screen: it builds a tab helper over the "tab" child, sets the
 * tab labels, and its back button closes the whole guild creation UI. onChangeTab reads and writes
 * the helper's own callback, so it works only after init has created the helper.
 */
using UnityEngine;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.Guild.Data;

namespace Script.UI.Guild {
	public class GuildCreateTitleWindow : WindowObject  {
		private TabHelper<E_GuildCreateTab> tabHelper;

		public System.Action<E_GuildCreateTab> onChangeTab {
			get {
				return tabHelper.onChangedTab;
			}
			set {
				tabHelper.onChangedTab = value;
			}
		}

		protected override void init() {
			tabHelper = new TabHelper<E_GuildCreateTab>(GetUIContainer.Get<Transform>("tab").gameObject);
			tabHelper.FindChildsInToggleHelper(null);

			// Closes the guild creation UI through the manager's static DestroyUI.
			EventDelegate.Add(GetUIContainer.Get<UIButtonHelper>("btnBack").onClick, () => {
				GuildCreateUIManager.DestroyUI(null);
			});
		}

		protected override void destroy() {
			
		}

		protected override void overrideShowWindow(bool show) {
			
		}

		protected override void onLocalize() {
			// The title label is cleared, and each of the four tabs gets its text.
			GetUIContainer.Get<UILabel>("labelUIName").text = string.Empty;

			tabHelper.GetToggle(E_GuildCreateTab.Recommend).DefaultText = LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A451);
			tabHelper.GetToggle(E_GuildCreateTab.Rank).DefaultText = LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A1169);
			tabHelper.GetToggle(E_GuildCreateTab.Create).DefaultText = LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A98);
			tabHelper.GetToggle(E_GuildCreateTab.Join).DefaultText = "가입";
		}
	}
}
