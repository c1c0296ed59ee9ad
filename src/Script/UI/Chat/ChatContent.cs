using UnityEngine;

namespace Script.UI.Chat
{
	/// <summary>
	/// One line of the chat list: the sender's title (already coloured by ChattingManager) and the
	/// message.
	/// </summary>
	public class ChatContent : MonoBehaviour, IWrapContent<ChattingManager.ChatData>
	{
		[SerializeField]
		private UILabel labelMessage;

		private GameObject myGameObject;

		void Awake()
		{
			myGameObject = gameObject;
			if (labelMessage == null)
			{
				labelMessage = GetComponentInChildren<UILabel>(true);
			}
		}

		public void SetData(ChattingManager.ChatData data)
		{
			labelMessage.text = data.title + data.message;
		}

		public void SetActive(bool isActive)
		{
			myGameObject.SetActive(isActive);
		}
	}
}
