/*
 * Settings screen host with three tabs. SettingWindow reports the chosen E_SettingMode, and
 * onChangedMode shows the matching account, option or coupon window and hides the other two. A
 * mode that matches none of them hides all three.
 */
using Script.UI.Base;
using System;

namespace Script.UI.Setting
{
	public class SettingUIManager : UIManagerSingleton<SettingUIManager>
	{
		private AccountWindow mAccountWindow;
		private OptionWindow mOptionWindow;
		private CouponWindow mCouponWindow;

		protected override void init()
		{
			SettingWindow window = base.GetWindow<SettingWindow>();
			this.mAccountWindow = base.GetWindow<AccountWindow>();
			this.mOptionWindow = base.GetWindow<OptionWindow>();
			this.mCouponWindow = base.GetWindow<CouponWindow>();
			// The handler is set before ShowWindow, so a mode reported while the window is opening
			// is not lost.
			window.onChangedMode = new Action<E_SettingMode>(this.onChangedMode);
			window.ShowWindow(true);
		}

		protected override void destroy()
		{
		}

		protected override void __setVisible(bool visible)
		{
		}

		private void onChangedMode(E_SettingMode settingMode)
		{
			this.mAccountWindow.ShowWindow((settingMode == E_SettingMode.Account) ? true : false);
			this.mOptionWindow.ShowWindow((settingMode == E_SettingMode.Option) ? true : false);
			this.mCouponWindow.ShowWindow((settingMode == E_SettingMode.Coupon) ? true : false);
		}
	}
}
