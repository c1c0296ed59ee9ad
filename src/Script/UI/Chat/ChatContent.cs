using UnityEngine;

namespace Script.UI.Chat
{
	/// <summary>
	/// One line of the chat list: who spoke, or which system, and the message. Both texts arrive
	/// already coloured by the chatting manager.
	/// </summary>
	public class ChatContent : FindComponent, IWrapContent<ChattingManager.ChatData>
	{
		[SerializeField] private UILabel labelTitle;
		[SerializeField] private UILabel labelMessage;

		public ChattingManager.ChatData ChatData { get; private set; }

		public void SetActive(bool isActive)
		{
			gameObject.SetActive(isActive);
		}

		public void SetData(ChattingManager.ChatData data)
		{
			ChatData = data;
			SetActive(data != null);
			if (data == null)
				return;

			bool hasTitle = !string.IsNullOrEmpty(data.title);
			if (labelTitle != null)
			{
				labelTitle.gameObject.SetActive(hasTitle);
				labelTitle.text = hasTitle ? data.title : string.Empty;
			}

			if (labelMessage != null)
			{
				// Without a title label the speaker goes in front of the message.
				labelMessage.text = (labelTitle == null && hasTitle) ? data.title + " : " + data.message : data.message;
			}
		}

		public override void Find()
		{
			FindComponentUtil.FindField<UILabel>(this);
		}
	}
}
