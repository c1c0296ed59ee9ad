using UnityEngine;

using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;

namespace Script.UI.Chat
{
	/// <summary>
	/// The menu of a friend picked in the chat's friend list: whisper to the friend or look at
	/// the friend's character.
	/// </summary>
	public class ChatUserPopup : FindComponent
	{
		[SerializeField] private UILabel labelCharName;
		[SerializeField] private UIButtonHelper btnWhisper;
		[SerializeField] private UIButtonHelper btnInfo;
		[SerializeField] private UIButton btnClose;

		private ChatFriendWindow.ChatUserData userData;
		private bool isInit;

		public void Show(ChatFriendWindow.ChatUserData data)
		{
			init();

			userData = data;
			if (data == null || data.UserInfo == null)
			{
				Hide();
				return;
			}

			UICustomUtils.SetText(labelCharName, data.UserInfo.name);
			if (btnWhisper != null)
				btnWhisper.LocalKey = E_LocalizeKey.A1101;
			if (btnInfo != null)
				btnInfo.LocalKey = E_LocalizeKey.A181;
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			init();

			userData = null;
			gameObject.SetActive(false);
		}

		private void init()
		{
			if (isInit)
				return;
			isInit = true;

			if (btnWhisper != null)
				EventDelegate.Add(btnWhisper.onClick, onClickedBtnWhisper);
			if (btnInfo != null)
				EventDelegate.Add(btnInfo.onClick, onClickedBtnInfo);
			if (btnClose != null)
				EventDelegate.Add(btnClose.onClick, Hide);
		}

		/// <summary>
		/// Puts the friend in the whisper field of the chat input.
		/// </summary>
		private void onClickedBtnWhisper()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
			if (userData == null)
				return;

			if (UIManagerSingleton<ChatUIManager>.IsCreated)
			{
				UIManagerSingleton<ChatUIManager>.Instance.GetWindow<ChatInputWindow>().SetCharName(userData.UserInfo.name);
			}
			Hide();
		}

		/// <summary>
		/// Asks for the friend's character; the friend manager opens it when the answer comes.
		/// </summary>
		private void onClickedBtnInfo()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
			if (userData == null)
				return;

			if (NonCreateSingleton<FriendManager>.Instance != null)
				NonCreateSingleton<FriendManager>.Instance.SendFriendInfo(userData.UserInfo.fuid, userData.UserInfo.fcid);
			Hide();
		}

		public override void Find()
		{
			FindComponentUtil.FindField<UILabel>(this);
			FindComponentUtil.FindField<UIButtonHelper>(this);
			FindComponentUtil.FindField<UIButton>(this);
		}
	}
}
