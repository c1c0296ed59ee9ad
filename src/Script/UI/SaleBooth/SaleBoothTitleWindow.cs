/*
 * Title bar of the sale booth screen. The shop and inventory buttons open the cash shop and
 * inventory UIs, and the back button plays the back sound and tears down the whole
 * SaleBoothUIManager. Button labels are set again each time onLocalize runs.
 */
using Script.Data.Enum;
using Script.UI.Base;
using Script.UI.CashShop;
using Script.UI.Common;
using Script.UI.Inventory;
using UnityEngine;

namespace Script.UI.SaleBooth
{
	public class SaleBoothTitleWindow : WindowObject
	{
		private UIButtonHelper btnShop;
		private UIButtonHelper btnInventory;

		protected override void init()
		{
			this.btnShop = base.GetUIContainer.Get<UIButtonHelper>("BtnShop");
			// The lookup string must match the child object's name exactly as it is spelled here.
			this.btnInventory = base.GetUIContainer.Get<UIButtonHelper>("BtnInventroy");
			EventDelegate.Add(base.GetUIContainer.Get<UIButton>("BtnBack").onClick, new EventDelegate.Callback(this.onClickBack));
			EventDelegate.Add(this.btnShop.onClick, delegate
			{
				UIManagerBase<CashShopUIManager>.CreateUI(null);
				SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01, 0f);
			});
			EventDelegate.Add(this.btnInventory.onClick, delegate
			{
				UIManagerBase<InventoryUIManager>.CreateUI(null);
				SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01, 0f);
			});
		}

		protected override void destroy()
		{
		}

		protected override void overrideShowWindow(bool show)
		{
		}

		protected override void onLocalize()
		{
			this.btnShop.ButtonText = LocalUtil.ToText(E_LocalizeKey.A404);
			this.btnInventory.ButtonText = LocalUtil.ToText(E_LocalizeKey.A169);
		}

		private void onClickBack()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnBack01, 0f);
			// Closes the booth through its manager instead of only hiding this window.
			UIManagerSingleton<SaleBoothUIManager>.DestroyUI(null);
		}
	}
}
