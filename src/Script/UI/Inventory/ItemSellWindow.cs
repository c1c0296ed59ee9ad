/*
 * Lets the player confirm selling a list of items: ShowWindow(list) turns an empty list away with
 * a notice, otherwise appends the items to the window's own list and shows the window. On show,
 * overrideShowWindow sums the gold for all items, picks a one-item or many-item description and
 * enables OK only for a positive total. OK hands the held list to InventoryManager.SendItemSell,
 * and hiding clears the list, so the hide step keeps one showing's items from carrying into the
 * next.
 */
using System.Collections.Generic;
using UnityEngine;
using Script.UI.MessageBox;
using Script.UI.Base;
using Script.UI.Common;
using Script.Data;
using Script.Data.Enum;
using Script.GameSystem.Manager;

namespace Script.UI.Inventory
{
	public class ItemSellWindow : WindowObject
	{
		UIButton btnClose;
		UIButtonHelper btnCancel;
		UIButtonHelper btnOK;
		UILabel labelDescription;
		UILabel labelCost;

		/// <summary>
		/// Filled by ShowWindow(list) and emptied by the hide branch of overrideShowWindow; destroy
		/// sets it to null.
		/// </summary>
		List<DCharItem> itemInfoList = new List<DCharItem>();

		protected override void init()
		{
			btnClose = GetUIContainer.Get<UIButton>("btnClose");
			btnCancel = GetUIContainer.Get<UIButtonHelper>("btnCancel");
			btnOK = GetUIContainer.Get<UIButtonHelper>("btnOK");
			labelDescription = GetUIContainer.Get<UILabel>("labelDescription");
			labelCost = GetUIContainer.Get<UILabel>("labelCost");

			EventDelegate.Add(btnClose.onClick, onClickedBtnClose);
			EventDelegate.Add(btnCancel.onClick, onClickBtnCancel);
			EventDelegate.Add(btnOK.onClick, onClickedBtnOK);
		}

		protected override void destroy()
		{
			itemInfoList = null;
		}

		protected override void overrideShowWindow(bool show)
		{
			if (show == true)
			{
				int totalSellGold = 0;
				// Each entry counts its unit price times its stack size; for example, 10 gold × 3
				// plus 5 gold × 1 gives 35.
				foreach (DCharItem itemInfo in itemInfoList)
					totalSellGold += itemInfo.SellGold * itemInfo.size;

				if (itemInfoList.Count == 1)
				{
					// A sealed item shows the A1085 text in place of its coloured name.
					string iconName = itemInfoList[0].IsSeal == false ? itemInfoList[0].mItem.NameWithColor : LocalUtil.ToText(E_LocalizeKey.A1085);
					labelDescription.text = LocalUtil.ToText(E_LocalizeKey.A193, iconName);
				}
				else
				{
					labelDescription.text = LocalUtil.ToText(E_LocalizeKey.A192);
				}
				labelCost.text = totalSellGold.ToString();
				btnOK.isEnabled = totalSellGold > 0;
				SoundManager.Instance.PlayEffect(E_SoundPath.PopUpOpen01);
			}
			else
			{
				itemInfoList.Clear();
			}
		}

		protected override void onLocalize()
		{
			btnCancel.LocalKey = E_LocalizeKey.A95;
			btnOK.LocalKey = E_LocalizeKey.A94;
		}

		void onClickedBtnClose()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnBack01);
			ShowWindow(false);
		}

		void onClickBtnCancel()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
			ShowWindow(false);
		}

		void onClickedBtnOK()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
			if (NonCreateSingleton<InventoryManager>.Instance == null)
				return;

			// The window's own list instance is passed, the same one the hide branch later clears.
			NonCreateSingleton<InventoryManager>.Instance.SendItemSell(itemInfoList);
		}

		public void ShowWindow(List<DCharItem> itemInfoList)
		{
			if (itemInfoList.Count == 0)
			{
				LocalUtil.ShowNotice(E_LocalizeKey.A392);
				return;
			}
			// AddRange appends rather than replaces, so this relies on the list having been
			// emptied by the last hide.
			this.itemInfoList.AddRange(itemInfoList);
			ShowWindow(true);
		}
	}
}
