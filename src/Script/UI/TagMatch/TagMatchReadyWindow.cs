/*
 * Team select window with a friend list in a wrap content, tabs named Friend, LineFriend and
 * MyCharacter, a close button and a start button. Both buttons report back only through the public
 * delegates; the manager subscribes onClickCloseEvent to hide this window and the assist window.
 */
using Script.Data.Enum;
using Script.Data.Manager;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.MailBox.Data;
using Script.UI.TagMatch.Data;
using UnityEngine;

namespace Script.UI.TagMatch
{
	public class TagMatchReadyWindow : WindowObject
	{
		UIWrapContentTwoHelper<SimpleFriendInfoBar, DFriendAccInfo> wrapContent;
		TabHelper<E_TeamTab> tabHelper;
		UIButtonHelper btnStart;

		/// <summary>
		/// Called with false on both close and start; TagMatchUIManager uses it to hide this
		/// window.
		/// </summary>
		public System.Action<bool> onClickCloseEvent;
		public System.Action onClickStartEvent;
		protected override void init()
		{
			wrapContent = new UIWrapContentTwoHelper<SimpleFriendInfoBar, DFriendAccInfo>(GetUIContainer.Get<UIWrapContentAdvancedTwo>("wrapContent"));
			tabHelper = new TabHelper<E_TeamTab>(GetUIContainer.Get<Transform>("tab").gameObject);
			btnStart = GetUIContainer.Get<UIButtonHelper>("btnStart");
			tabHelper.FindChildsInToggleHelper();
			EventDelegate.Add(GetUIContainer.Get<UIButton>("btnClose").onClick, onClickClose);
			EventDelegate.Add(btnStart.onClick, onClickStart);
		}

		protected override void destroy()
		{
			
		}

		protected override void overrideShowWindow(bool show)
		{
			
		}


		protected override void onLocalize()
		{
			GetUIContainer.Get<UILabel>("labelUIName").text = "팀 선택";
			btnStart.ButtonText = LocalUtil.ToText(E_LocalizeKey.A1144);
			tabHelper.GetToggle(E_TeamTab.Friend).DefaultText = LocalUtil.ToText(E_LocalizeKey.A905);
			tabHelper.GetToggle(E_TeamTab.LineFriend).DefaultText = LocalUtil.ToText(E_LocalizeKey.A906);
			tabHelper.GetToggle(E_TeamTab.MyCharacter).DefaultText = LocalUtil.ToText(E_LocalizeKey.A1157);
		}

		private void onClickClose()
		{
			_playEffect(E_SoundPath.BtnSelect01);
			// Null-checked because nothing may be subscribed.
			if(onClickCloseEvent != null) { onClickCloseEvent(false); }

		}

		private void onClickStart()
		{
			_playEffect(E_SoundPath.BtnSelect01);

			// Start first hides the window through the close event, then raises onClickStartEvent.
			if (onClickCloseEvent != null) { onClickCloseEvent(false); }

			if (onClickStartEvent != null) { onClickStartEvent(); }

		}
	}
}
