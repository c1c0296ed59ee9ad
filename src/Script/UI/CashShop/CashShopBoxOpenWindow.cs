/*
 * Shows the items that came out of a shop box in a fixed set of item slots found in the view,
 * hides the slots it does not need, and closes when OK is pressed. init collects the slots and
 * wires the button, so SetData has no slots to fill before init has run. SetData then opens the
 * window itself.
 */
using System.Collections.Generic;
using UnityEngine;

using Script.Data.Enum;
using Script.UI.Base;
using Script.UI.Common;

namespace Script.UI.CashShop
{
	/// <summary>
	/// What came out of a box bought in the shop.
	/// </summary>
	public class CashShopBoxOpenWindow : WindowObject
	{
		private readonly List<UIItem> itemList = new List<UIItem>();
		private UILabel labelTitle;
		private UIButtonHelper btnOK;

		protected override void init()
		{
			labelTitle = GetUIContainer.Get<UILabel>("LabelTitle");
			btnOK = GetUIContainer.Get<UIButtonHelper>("BtnOK");

			Transform items = GetUIContainer.Get<Transform>("Items");
			if (items != null)
			{
				// Slots are the children of Items that carry a UIItem, taken in child order; gifts
				// beyond the number of slots are not shown.
				for (int i = 0; i < items.childCount; i++)
				{
					UIItem item = items.GetChild(i).GetComponent<UIItem>();
					if (item != null)
						itemList.Add(item);
				}
			}

			if (btnOK != null)
			{
				EventDelegate.Add(btnOK.onClick, () =>
				{
					SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
					ShowWindow(false);
				});
			}
		}

		protected override void destroy()
		{
		}

		protected override void overrideShowWindow(bool show)
		{
		}

		protected override void onLocalize()
		{
			UICustomUtils.SetText(labelTitle, LocalUtil.ToText(E_LocalizeKey.A312));
			if (btnOK != null)
				btnOK.LocalKey = E_LocalizeKey.A96;
		}

		/// <summary>
		/// Shows the contents of the opened box, one slot each; slots left over are hidden.
		/// </summary>
		public void SetData(List<DGiftObject> giftList)
		{
			// A null list counts as empty, so every slot is hidden.
			int count = giftList != null ? giftList.Count : 0;
			for (int i = 0; i < itemList.Count; i++)
			{
				itemList[i].SetActive(i < count);
				if (i < count)
					itemList[i].SetData(giftList[i]);
			}

			ShowWindow(true);
		}
	}
}
