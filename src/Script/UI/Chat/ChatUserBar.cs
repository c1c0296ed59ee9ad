using UnityEngine;

using Script.GameSystem.Job;

namespace Script.UI.Chat
{
	/// <summary>
	/// One friend in the chat's friend list: level, name, whether the friend is online, and a mark
	/// for friends in this player's party. A tap opens the friend's menu.
	/// </summary>
	public class ChatUserBar : FindComponent, IWrapContent<ChatFriendWindow.ChatUserData>
	{
		[SerializeField] private UITexture icon;
		[SerializeField] private UILabel labelLevel;
		[SerializeField] private UILabel labelCharName;
		[SerializeField] private UISpriteState logState;
		[SerializeField] private GameObject goCheck;

		public ChatFriendWindow.ChatUserData UserData { get; private set; }

		public void SetActive(bool isActive)
		{
			gameObject.SetActive(isActive);
		}

		public void SetData(ChatFriendWindow.ChatUserData data)
		{
			UserData = data;
			SetActive(data != null && data.UserInfo != null);
			if (data == null || data.UserInfo == null)
				return;

			DFriendInfo info = data.UserInfo;
			if (icon != null)
			{
				BaseJob.E_Job job = Constants.ToEnum<BaseJob.E_Job>(info.job);
				UICustomUtils.SetTexture(icon, BaseJob.GetClassRule3(job, "Public/Texture/Basic/JobIcon/Icon ", string.Empty), false);
			}
			UICustomUtils.SetText(labelLevel, "Lv. " + info.level);
			UICustomUtils.SetText(labelCharName, info.name);
			// A connect value of 1 is online.
			if (logState != null)
				logState.isEnabled = info.connect == 1;
			CustomUtils.SetActive(goCheck, data.isChecked);
		}

		private void OnClick()
		{
			if (UserData == null)
				return;

			ChatFriendWindow window = NGUITools.FindInParents<ChatFriendWindow>(gameObject);
			if (window != null && window.ChatUserPopup != null)
				window.ChatUserPopup.Show(UserData);
		}

		public override void Find()
		{
			FindComponentUtil.FindField<UITexture>(this);
			FindComponentUtil.FindField<UILabel>(this);
			FindComponentUtil.FindField<UISpriteState>(this);
			goCheck = FindByName("Check");
		}
	}
}
