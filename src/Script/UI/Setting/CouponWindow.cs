/*
 * Coupon tab of the settings screen. The go button plays the select sound and rejects empty input
 * with an OK box that repeats the input prompt. Any other text goes to sendProtocol_Coupon, which
 * writes it to the log after a "Coupon : " prefix.
 */
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.MessageBox;

namespace Script.UI.Setting
{
	public class CouponWindow : WindowObject
	{
		private UIInput inputName;
		private UIButtonHelper btnGo;
		private UILabel labelDragonica;
		private UILabel labelInput;

		protected override void init()
		{
			this.inputName = base.GetUIContainer.Get<UIInput>("inputName");
			this.btnGo = base.GetUIContainer.Get<UIButtonHelper>("btnGo");
			this.labelDragonica = base.GetUIContainer.Get<UILabel>("labelGameName");
			this.labelInput = base.GetUIContainer.Get<UILabel>("labelInput");
			EventDelegate.Add(this.btnGo.onClick, new EventDelegate.Callback(this.onClickedBtnGo));
		}

		protected override void destroy()
		{
		}

		protected override void overrideShowWindow(bool show)
		{
		}

		protected override void onLocalize()
		{
			this.labelDragonica.text = LocalUtil.ToText(E_LocalizeKey.A165);
			this.labelInput.text = LocalUtil.ToText(E_LocalizeKey.A166);
			this.btnGo.LocalKey = E_LocalizeKey.A167;
		}

		private void onClickedBtnGo()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01, 0f);
			string value = this.inputName.value;
			// Text made only of whitespace is not empty, so it passes this check.
			if (string.IsNullOrEmpty(value))
			{
				MessageBoxUIManager.ShowOK(LocalUtil.ToText(E_LocalizeKey.A166), null, null, null);
				return;
			}
			this.sendProtocol_Coupon(value);
		}

		private void sendProtocol_Coupon(string strCoupon)
		{
			Constants.Log(new object[]
			{
				"Coupon : ",
				strCoupon
			});
		}
	}
}
