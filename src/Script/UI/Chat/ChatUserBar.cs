using UnityEngine;

namespace Script.UI.Chat
{
	/// <summary>
	/// One friend in the chat's friend list: name and level, with a mark when the friend is in the
	/// same dungeon.
	/// </summary>
	public class ChatUserBar : MonoBehaviour, IWrapContent<ChatFriendWindow.ChatUserData>
	{
		[SerializeField]
		private UILabel labelName;
		[SerializeField]
		private UILabel labelLevel;
		[SerializeField]
		private GameObject goCheck;

		private GameObject myGameObject;

		void Awake()
		{
			myGameObject = gameObject;
		}

		public void SetData(ChatFriendWindow.ChatUserData data)
		{
			labelName.text = data.UserInfo.name;
			labelLevel.text = "Lv." + data.UserInfo.level;
			goCheck.SetActive(data.isChecked);
		}

		public void SetActive(bool isActive)
		{
			myGameObject.SetActive(isActive);
		}
	}
}
