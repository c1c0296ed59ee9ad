using Script.UI.MailBox.Data;

namespace Script.UI.MailBox
{
	/// <summary>
	/// The letter tab: letters from friends, whose attachments are claimed.
	/// </summary>
	public class LetterListWindow : MailListWindow<LetterBar, DCharLetter>
	{
		protected override E_MailType mailType
		{
			get { return E_MailType.Letter; }
		}
	}
}
