using System;
using UnityEngine;

using Script.UI.Common;
using Script.UI.CostumePreview.Data;

namespace Script.UI.CostumePreview
{
	/// <summary>
	/// The costume worn on one part in the preview. Setting it dresses the preview; tapping it
	/// takes the costume off again through the list.
	/// </summary>
	public class SelectedCostumeItem : FindComponent
	{
		[SerializeField] private UIItem item;
		[SerializeField] private GameObject goEmpty;

		public E_CostumePreviewTab TabType { get; set; }

		public DGiftObject GiftObject { get; private set; }

		/// <summary>
		/// The worn costume was tapped.
		/// </summary>
		public Action<DGiftObject> OnClickItem;

		/// <summary>
		/// The preview is to wear this part's costume, or the equipped one for null.
		/// </summary>
		public Action<E_CostumePreviewTab, DGiftObject> OnPrievewCostume;

		public void SetData(DGiftObject giftObject)
		{
			GiftObject = giftObject;

			if (item != null)
			{
				item.SetActive(giftObject != null);
				if (giftObject != null)
					item.SetData(giftObject);
			}
			CustomUtils.SetActive(goEmpty, giftObject == null);

			if (OnPrievewCostume != null)
				OnPrievewCostume(TabType, giftObject);
		}

		private void OnClick()
		{
			if (GiftObject == null)
				return;

			if (OnClickItem != null)
				OnClickItem(GiftObject);
		}

		public override void Find()
		{
			FindComponentUtil.FindField<UIItem>(this);
			goEmpty = FindByName("Empty");
		}
	}
}
