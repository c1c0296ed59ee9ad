/*
 * Settings frame that turns tab toggle selections into an E_SettingMode reported through
 * onChangedMode, which an owner assigns. Each of the three toggles forwards its own mode, and the
 * close button destroys the settings UI and plays the back sound.
 */
using UnityEngine;
using System;
using Script.Data.Enum;
using Script.UI.Base;
using Script.GameSystem.Manager;
using Script.UI.Common;

namespace Script.UI.Setting
{
	public class SettingWindow : WindowObject
	{
		#region Public Field

		// Callback
		public Action<E_SettingMode>	onChangedMode	{ get; set; }

		#endregion

		#region Private Field

		// UI
		private UIButton			btnClose;
		private UIToggleHelper	toggleAccount;
		private UIToggleHelper	toggleOption;
		private UIToggleHelper	toggleCoupon;
		private UILabel				labelSetting;
		
		#endregion

		#region Functions

		protected override void init ()
		{
			btnClose		= GetUIContainer.Get<UIButton>("btnClose");
			toggleAccount	= GetUIContainer.Get<UIToggleHelper>("toggleAccount");
			toggleOption	= GetUIContainer.Get<UIToggleHelper>("toggleOption");
			toggleCoupon	= GetUIContainer.Get<UIToggleHelper>("toggleCoupon");
			labelSetting	= GetUIContainer.Get<UILabel>("labelSetting");


			EventDelegate.Add(toggleAccount.onChange	,()=>	{ changeMode(E_SettingMode.Account);	});
			EventDelegate.Add(toggleOption.onChange		,()=>	{ changeMode(E_SettingMode.Option);		});
			EventDelegate.Add(toggleCoupon.onChange		,()=>	{ changeMode(E_SettingMode.Coupon);		});
			EventDelegate.Add(btnClose.onClick,		onClickedBtnClose);
		}
		
		protected override void destroy()
		{
		}
		
		protected override void overrideShowWindow (bool show)
		{
			// Outside the town level only the option tab remains: the account and coupon toggles
			// are hidden on show, and the option toggle is set to switch its tween instantly.
			if (show && !LoadingManager.LevelIsTown) {
				toggleAccount.SetActive(false);
				toggleOption.instantTweenValue = true;
				toggleCoupon.SetActive(false);
			}
		}
		
		protected override void onLocalize()
		{
			toggleAccount.LocalKey = E_LocalizeKey.A142;
			toggleOption.LocalKey = E_LocalizeKey.A143;
			toggleCoupon.LocalKey = E_LocalizeKey.A144;
			labelSetting.text = LocalUtil.ToText(E_LocalizeKey.A141);
		}

		private void onClickedBtnClose()
		{
			SettingUIManager.DestroyUI();
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnBack01);
		}

		private void changeMode(E_SettingMode settingMode)
		{
			// onChange also fires when a toggle turns off; checking its value means only the
			// toggle being turned on reports its mode.
			if (UIToggle.current.value)
				CustomUtils.Execute(onChangedMode, settingMode);
		}

		#endregion
	}
}
