using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.MailBox.Data;

namespace Script.UI.MailBox
{
	/// <summary>
	/// A tab of the mailbox: one kind of mail, page by page, each claimed on its own or all at
	/// once.
	/// </summary>
	public abstract class MailListWindow<TBar, TData> : WindowObject where TBar : UnityEngine.Component, IWrapContent<TData> where TData : class
	{
		/// <summary>The kind of mail the tab lists.</summary>
		protected abstract E_MailType mailType { get; }

		/// <summary>
		/// The rows; the mail manager puts each received page in here.
		/// </summary>
		public UIWrapContentTwoHelper<TBar, TData> wrapContentHelper { get; private set; }

		private UIButtonHelper btnReceiveAll;
		private UILabel labelEmpty;

		protected override void init()
		{
			wrapContentHelper = new UIWrapContentTwoHelper<TBar, TData>(GetUIContainer.Get<UIWrapContentAdvancedTwo>("WrapContent"));
			wrapContentHelper.onUpdatePaging = () => NonCreateSingleton<MailManager>.Instance.UpdateMailList(mailType);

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
				NonCreateSingleton<MailManager>.Instance.UpdateMailList(mailType, true);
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
			// The empty note shows while no mail is listed.
			if (labelEmpty != null && wrapContentHelper != null)
				CustomUtils.SetActive(labelEmpty.gameObject, wrapContentHelper.ItemCount == 0);
		}

		private void onClickedBtnReceiveAll()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
			if (NonCreateSingleton<MailManager>.Instance == null)
				return;

			NonCreateSingleton<MailManager>.Instance.GetMailItemAll(mailType);
		}
	}
}
