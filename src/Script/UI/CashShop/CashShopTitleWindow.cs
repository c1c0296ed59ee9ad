/*
 * Title bar for the cash shop. Init finds its name label and back button by name. Pressing back
 * destroys the whole cash shop UI and plays a back sound.
 */
using Script.Data.Enum;
using Script.UI.Base;
using UnityEngine;

namespace Script.UI.CashShop
{
	public class CashShopTitleWindow : WindowObject
	{
		private UILabel labelUIName;

		private UIButton btnBack;

		public CashShopTitleWindow()
		{
		}

		protected override void destroy()
		{
		}

		protected override void init()
		{
			this.labelUIName = base.GetUIContainer.Get<UILabel>("labelUIName");
			this.btnBack = base.GetUIContainer.Get<UIButton>("btnBack");
			EventDelegate.Add(this.btnBack.onClick, () => {
				UIManagerSingleton<CashShopUIManager>.DestroyUI(null);
				SoundManager.Instance.PlayEffect(E_SoundPath.BtnBack01, 0f);
			});
		}

		protected override void onLocalize()
		{
			// Reads labelUIName, so init must have run before this.
			this.labelUIName.text = LocalUtil.ToText(E_LocalizeKey.A404);
		}

		protected override void overrideShowWindow(bool show)
		{
		}
	}
}
