using UnityEngine;

using Script.Data.Enum;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.MailBox.Data;

namespace Script.UI.MailBox
{
	/// <summary>
	/// The mailbox: a gift tab with the presents sent by the game and a letter tab with the
	/// letters of friends. The mail manager fills the lists as its pages arrive.
	/// </summary>
	public class MailBoxUIManager : UIManagerSingleton<MailBoxUIManager>
	{
		private TabHelper<E_MailType> tabHelper;
		private GiftListWindow giftListWindow;
		private LetterListWindow letterListWindow;
		private ReadWriteWindow readWriteWindow;

		protected override void init()
		{
			giftListWindow = GetWindow<GiftListWindow>();
			letterListWindow = GetWindow<LetterListWindow>();
			readWriteWindow = GetWindow<ReadWriteWindow>();

			UIButton btnClose = GetUIContainer.Get<UIButton>("BtnClose");
			if (btnClose != null)
			{
				EventDelegate.Add(btnClose.onClick, () =>
				{
					SoundManager.Instance.PlayEffect(E_SoundPath.BtnBack01);
					DestroyUI();
				});
			}

			Transform tab = GetUIContainer.Get<Transform>("Tab");
			if (tab != null)
			{
				tabHelper = new TabHelper<E_MailType>(tab.gameObject);
				tabHelper.FindChildsInToggleHelper();
				tabHelper.onChangedTab += showTab;
			}

			showTab(E_MailType.Gift);
			if (tabHelper != null)
				tabHelper.SelectTab(E_MailType.Gift);
		}

		protected override void destroy()
		{
		}

		protected override void __setVisible(bool visible)
		{
		}

		protected override void onBackKey()
		{
			onCloseWindow(readWriteWindow);
		}

		private void showTab(E_MailType mailType)
		{
			giftListWindow.ShowWindow(mailType == E_MailType.Gift);
			letterListWindow.ShowWindow(mailType == E_MailType.Letter);
			readWriteWindow.ShowWindow(false);
		}
	}
}
