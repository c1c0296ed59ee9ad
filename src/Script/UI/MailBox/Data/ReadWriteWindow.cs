/*
 * Shows one letter window in one of two modes: reading a received letter or writing a new one.
 * SetData stores the mode, the letter and the other party's user id, character id and name, then
 * updateWindow draws everything from those fields. In read mode the letter text shows, along with
 * its gift when one is attached. A reply re-enters SetData in write mode with the same letter.
 * Send passes the typed text and the stored ids to the mail manager and hides the window.
 */
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;

namespace Script.UI.MailBox.Data
{
	/// <summary>
	/// A letter opened for reading, or a new letter being written to a friend. A read letter can
	/// be answered, which turns the window into a letter to its sender.
	/// </summary>
	public class ReadWriteWindow : WindowObject
	{
		public enum LetterType
		{
			Read,
			Write,
		}

		private UILabel labelTitle;
		private UILabel labelName;
		private UILabel labelContent;
		private UIInput inputContent;
		private UIItem item;
		private UIButtonHelper btnReply;
		private UIButtonHelper btnSend;
		private UIButton btnClose;

		private LetterType letterType;
		private DCharLetter letter;
		/// <summary>
		/// targetUID, targetCID and targetName hold the sender in read mode and the recipient in
		/// write mode; only SetData changes them, and the send and reply code read them.
		/// </summary>
		private int targetUID;
		private int targetCID;
		private string targetName;

		public LetterType Type
		{
			get { return letterType; }
		}

		protected override void init()
		{
			labelTitle = GetUIContainer.Get<UILabel>("LabelTitle");
			labelName = GetUIContainer.Get<UILabel>("LabelName");
			labelContent = GetUIContainer.Get<UILabel>("LabelContent");
			inputContent = GetUIContainer.Get<UIInput>("InputContent");
			item = GetUIContainer.Get<UIItem>("Item");
			btnReply = GetUIContainer.Get<UIButtonHelper>("BtnReply");
			btnSend = GetUIContainer.Get<UIButtonHelper>("BtnSend");
			btnClose = GetUIContainer.Get<UIButton>("BtnClose");

			// Buttons missing from the view are simply left unwired.
			if (btnReply != null)
				EventDelegate.Add(btnReply.onClick, onClickedBtnReply);
			if (btnSend != null)
				EventDelegate.Add(btnSend.onClick, onClickedBtnSend);
			if (btnClose != null)
				EventDelegate.Add(btnClose.onClick, onClickedBtnClose);
		}

		protected override void destroy()
		{
		}

		protected override void overrideShowWindow(bool show)
		{
		}

		protected override void onLocalize()
		{
			// Texts are rebuilt only from stored fields, so a language change can redraw the whole
			// window.
			updateWindow();
		}

		/// <summary>
		/// Read shows the given letter; Write starts a letter to the given friend.
		/// </summary>
		public void SetData(LetterType type, DFriendInfo friend, DCharLetter letter)
		{
			letterType = type;
			this.letter = letter;

			if (type == LetterType.Write)
			{
				// A given friend wins; with no friend, as on a reply, the letter's sender is used.
				// With both null the ids are 0 and the name is empty.
				targetUID = friend != null ? friend.fuid : (letter != null ? letter.fuid : 0);
				targetCID = friend != null ? friend.fcid : (letter != null ? letter.fcid : 0);
				targetName = friend != null ? friend.name : (letter != null ? letter.name : string.Empty);
				// The input is cleared only on entering write mode, so each new letter starts
				// blank.
				if (inputContent != null)
					inputContent.value = string.Empty;
			}
			else
			{
				targetUID = letter != null ? letter.fuid : 0;
				targetCID = letter != null ? letter.fcid : 0;
				targetName = letter != null ? letter.name : string.Empty;
			}

			updateWindow();
		}

		private void updateWindow()
		{
			bool isRead = letterType == LetterType.Read;

			UICustomUtils.SetText(labelTitle, LocalUtil.ToText(isRead ? E_LocalizeKey.A522 : E_LocalizeKey.A525));
			UICustomUtils.SetText(labelName, targetName);
			UICustomUtils.SetText(labelContent, isRead && letter != null ? letter.content : string.Empty);
			CustomUtils.SetActive(labelContent != null ? labelContent.gameObject : null, isRead);
			CustomUtils.SetActive(inputContent != null ? inputContent.gameObject : null, !isRead);

			if (item != null)
			{
				// A gift value of 0 means no attachment, and the item slot is hidden.
				bool hasGift = isRead && letter != null && letter.gift != 0;
				item.SetActive(hasGift);
				if (hasGift)
					item.SetData(new DGiftObject(letter.isSeal, letter.gift_type, letter.gift, letter.gift_option, letter.count));
			}

			// Reply needs a sender character: a letter with fcid 0 gets no reply button.
			if (btnReply != null)
				btnReply.SetActive(isRead && targetCID != 0);
			if (btnSend != null)
				btnSend.SetActive(!isRead);
		}

		private void onClickedBtnReply()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
			// A null friend makes SetData take the target from this letter's sender.
			SetData(LetterType.Write, null, letter);
		}

		private void onClickedBtnSend()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);

			string text = inputContent != null ? inputContent.value : string.Empty;
			// Whitespace-only text such as "   " trims to empty, so nothing is sent and the window
			// stays open.
			if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(text.Trim()))
				return;

			if (NonCreateSingleton<MailManager>.Instance == null)
				return;

			NonCreateSingleton<MailManager>.Instance.SendLetter(targetUID, targetCID, text);
			// The window closes as soon as the request is made, without waiting for its outcome.
			ShowWindow(false);
		}

		private void onClickedBtnClose()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnBack01);
			ShowWindow(false);
		}
	}
}
