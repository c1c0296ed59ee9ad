using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.MailBox.Data;

namespace Script.UI.MailBox
{
	/// <summary>
	/// The letter tab: letters from friends, page by page; their attachments are claimed one
	/// by one or all at once.
	/// </summary>
	public class LetterListWindow : WindowObject
	{
		/// <summary>
		/// The rows; the mail manager puts each received page in here.
		/// </summary>
		public UIWrapContentTwoHelper<LetterBar, DCharLetter> wrapContentHelper { get; private set; }

		private UIButtonHelper btnReceiveAll;
		private UILabel labelEmpty;

		protected override void init()
		{
			wrapContentHelper = new UIWrapContentTwoHelper<LetterBar, DCharLetter>(GetUIContainer.Get<UIWrapContentAdvancedTwo>("WrapContent"));
			wrapContentHelper.onUpdatePaging = () => NonCreateSingleton<MailManager>.Instance.UpdateMailList(E_MailType.Letter);

			btnReceiveAll = GetUIContainer.Get<UIButtonHelper>("BtnReceiveAll");
			labelEmpty = GetUIContainer.Get<UILabel>("LabelEmpty");
			if (btnReceiveAll != null)
				EventDelegate.Add(btnReceiveAll.onClick, onClickedBtnReceiveAll);
		}

		protected override void destroy()
		{
		}

		protected override void overrideShowWindow(bool show)
		{
			// Every opening reloads the list from its first page.
			if (show && NonCreateSingleton<MailManager>.Instance != null)
				NonCreateSingleton<MailManager>.Instance.UpdateMailList(E_MailType.Letter, true);
		}

		protected override void onLocalize()
		{
			wrapContentHelper.PagingLocalKey = E_LocalizeKey.A870;
			if (btnReceiveAll != null)
				btnReceiveAll.LocalKey = E_LocalizeKey.A523;
			UICustomUtils.SetText(labelEmpty, LocalUtil.ToText(E_LocalizeKey.A1012));
		}

		private void Update()
		{
			// The empty note shows while no letter is listed.
			if (labelEmpty != null && wrapContentHelper != null)
				CustomUtils.SetActive(labelEmpty.gameObject, wrapContentHelper.ItemCount == 0);
		}

		private void onClickedBtnReceiveAll()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
			if (NonCreateSingleton<MailManager>.Instance == null)
				return;

			NonCreateSingleton<MailManager>.Instance.GetMailItemAll(E_MailType.Letter);
		}
	}
}
