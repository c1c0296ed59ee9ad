// 의상제조소 매니저

using UnityEngine;
using Script.UI.Base;
using Script.UI.ContentsShop;
using Script.UI.CostumeCompose;

namespace Script.UI.CostumeCompose
{
	/// <summary>
	/// Manager for the costume workshop screen; the hooks from the contents base forward to a
	/// single workshop window.
	/// </summary>
	public class CostumeComposeShopUIManager : ContentsUIManagerBase<CostumeComposeShopUIManager>
	{
		#region accessible property

		/// <summary>
		/// 의상제작소 UI
		/// </summary>
		public CostumeComposeShopWindow CostumeComposeShopWindow { get; private set; }
		#endregion
		#region override & virtual method
		/// <summary>
		/// Gets and shows the workshop window before base.init runs.
		/// </summary>
		protected override void init()
		{
			CostumeComposeShopWindow = GetWindow<CostumeComposeShopWindow>();
			// 윈도우 열기
			CostumeComposeShopWindow.ShowWindow(true);

			base.init();
		}

		/// <summary>
		/// Defers entirely to the base teardown.
		/// </summary>
		protected override void destroy()
		{
			base.destroy();
		}

		protected override void __setVisible(bool visible)
		{
		}
		#endregion

		/// <summary>
		/// 의상 제작소에서 제작한 의상 데이터 값 전달 및 기본
		/// </summary>
		protected override void SetData(DCharItem charItem)
		{
			// Resets the material window's events before setting the main item.
			CostumeComposeShopWindow.InitMaterilWindowEvent();
			CostumeComposeShopWindow.SetMainItem(charItem);
		}

		/// <summary>
		/// Forwards the new-item refresh to the window.
		/// </summary>
		public override void UpdateNewItem()
		{
			CostumeComposeShopWindow.UpdateNewItem();
		}
	}
}
