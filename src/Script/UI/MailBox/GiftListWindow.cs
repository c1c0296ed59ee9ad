using Script.UI.MailBox.Data;

namespace Script.UI.MailBox
{
	/// <summary>
	/// The gift tab: presents from the game.
	/// </summary>
	public class GiftListWindow : MailListWindow<GiftBar, DUserMailGift>
	{
		protected override E_MailType mailType
		{
			get { return E_MailType.Gift; }
		}
	}
}
