using System;
using UnityEngine;

using Script.Data.Item;
using Script.Data.Manager;
using Script.UI.Common;

namespace Script.UI.CostumePreview
{
	/// <summary>
	/// One costume in the list of the try-on screen. A click checks it and puts it on, a second
	/// click takes it off again; the check follows the slots of the preview window when the row
	/// is reused.
	/// </summary>
	public class CostumePreviewSlot : FindComponent, IWrapContent<DGiftObject>
	{
		[SerializeField] private UIItem item;
		[SerializeField] private GameObject goCheck;
		[SerializeField] private UILabel labelName;

		private bool isSelected;

		public DGiftObject GiftObject { get; private set; }

		/// <summary>
		/// Asks whether a costume is worn in the preview.
		/// </summary>
		public Func<DGiftObject, bool> OnSelectedCostumeCheck;

		/// <summary>
		/// A costume was put on, or null when this slot's costume was taken off.
		/// </summary>
		public Action<DGiftObject> OnClickItem;

		public void SetActive(bool isActive)
		{
			gameObject.SetActive(isActive);
		}

		public void SetData(DGiftObject data)
		{
			GiftObject = data;

			if (item != null)
				item.SetData(data);

			Item itemData = (data != null && ItemDataManager.Instance != null) ? ItemDataManager.Instance.GetItem(data.gift) : null;
			UICustomUtils.SetText(labelName, itemData != null ? itemData.NameWithColor : string.Empty);

			setSelected(data != null && OnSelectedCostumeCheck != null && OnSelectedCostumeCheck(data));
		}

		/// <summary>
		/// Switches the costume on or off, as a tap does.
		/// </summary>
		public void onClickButton()
		{
			if (GiftObject == null)
				return;

			setSelected(!isSelected);
			if (OnClickItem != null)
				OnClickItem(isSelected ? GiftObject : null);
		}

		/// <summary>
		/// Removes the check without taking anything off; another costume of the part took its
		/// place.
		/// </summary>
		public void SelectFalse()
		{
			setSelected(false);
		}

		private void OnClick()
		{
			onClickButton();
		}

		private void setSelected(bool selected)
		{
			isSelected = selected;
			CustomUtils.SetActive(goCheck, selected);
		}

		public override void Find()
		{
			FindComponentUtil.FindField<UIItem>(this);
			FindComponentUtil.FindField<UILabel>(this);
			goCheck = FindByName("Check");
		}
	}
}
