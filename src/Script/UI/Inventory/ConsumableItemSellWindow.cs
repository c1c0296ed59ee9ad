/*
 * Popup for a stackable item. ShowWindow(DCharItem) stores the item and shows the window.
 * overrideShowWindow then fills the name, level, description, sell price and icon, and decides
 * which buttons appear. Hiding the window clears the item. The treasure-box item, whose id is
 * resolved once in init, gets its own behaviour: Equip opens key selection and Get More opens the
 * item list. Other items are moved through InventoryManager or open the cash shop for their id.
 * Sell only forwards the item to onClickedBtnSellItem.
 */
using Script.Data.Enum;
using Script.Data.Item;
using Script.Data.Manager;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;
using System;
using UnityEngine;

namespace Script.UI.Inventory
{
	using ItemList;
	using CashShop;
	using SelectKey;

	public class ConsumableItemSellWindow : WindowObject
	{
		private UIButton btnClose;
		private UIGrid gridButtons;
		private UIButtonHelper btnEquip;
		private UIButtonHelper btnGetMore;
		private UIButtonHelper btnSell;
		private UILabel labelItemName;
		private UILabel labelUsableLevel;
		private UILabel labelDescription;
		private UIIconLabel labelCost;
		private UIItem uiItem;
		private GameObject goLine;

		private DCharItem itemInfo;

		private int treasureBoxID;

		public ConsumableItemSellWindow()
		{
		}

		/// <summary>
		/// These accessors fall back to empty text or zero while no item is set, which is the case
		/// after the window has been hidden.
		/// </summary>
		private string itemName => itemInfo != null ? itemInfo.mItem.Name : string.Empty;

		private short usableLevel => itemInfo != null ? itemInfo.mItem.level : (short)0;

		private string description => itemInfo != null ? itemInfo.mItem.Description : string.Empty;

		private int cost => itemInfo != null ? itemInfo.SellGold : 0;

		private int itemCode => itemInfo != null ? itemInfo.item_id : 0;

		/// <summary>
		/// False when there is no item or the item has no position. isStorageGroup below follows
		/// the same rule.
		/// </summary>
		private bool isCurEquipped
		{
			get
			{
				if (itemInfo == null)
					return false;

				if (itemInfo.item_pos == null)
					return false;

				return itemInfo.item_pos.IsCurEquipped;
			}
		}

		private bool isStorageGroup
		{
			get
			{
				if (itemInfo == null)
					return false;

				if (itemInfo.item_pos == null)
					return false;

				return itemInfo.item_pos.IsStorageGroup;
			}
		}

		public Action<DCharItem> onClickedBtnSellItem { get; set; }

		protected override void init()
		{
			btnClose = GetUIContainer.Get<UIButton>("btnClose");
			gridButtons = GetUIContainer.Get<UIGrid>("gridButtons");
			btnEquip = GetUIContainer.Get<UIButtonHelper>("btnEquip");
			btnGetMore = GetUIContainer.Get<UIButtonHelper>("btnGetMore");
			btnSell = GetUIContainer.Get<UIButtonHelper>("btnSell");
			labelItemName = GetUIContainer.Get<UILabel>("labelItemName");
			labelUsableLevel = GetUIContainer.Get<UILabel>("labelUsableLevel");
			labelDescription = GetUIContainer.Get<UILabel>("labelDescription");
			labelCost = GetUIContainer.Get<UIIconLabel>("labelCost");
			uiItem = GetUIContainer.Get<UIItem>("uiItem");
			goLine = GetUIContainer.Get<Transform>("Line").gameObject;
			// Resolved once. Every treasure-box branch compares itemCode against this id.
			treasureBoxID = Data.Enum.BasisType.GetItemID(E_BasisItem.TREASURE_BOX);

			EventDelegate.Add(btnClose.onClick, () =>
			{
				ShowWindow(false);
				SoundManager.Instance.PlayEffect(E_SoundPath.BtnBack01);
			});

			EventDelegate.Add(btnEquip.onClick, onClickedBtnEquip);
			EventDelegate.Add(btnGetMore.onClick, onClickedBtnGetMore);
			EventDelegate.Add(btnSell.onClick, onClickedBtnSell);
		}

		protected override void destroy()
		{
		}

		protected override void overrideShowWindow(bool show)
		{
			if (show)
			{
				labelItemName.text = itemName;
				labelUsableLevel.text = "LV" + usableLevel;
				// The level label is shown only above 1. For example, a level-1 item still gets
				// the text "LV1", but the label stays hidden.
				CustomUtils.SetActive(labelUsableLevel.gameObject, usableLevel > 1);
				labelDescription.text = description;
				// A cost of 0 or less shows red localised text without the coin icon. The sell
				// button below is hidden in the same case.
				labelCost.LabelText = cost <= 0 ? "[ff0000]" + LocalUtil.ToText(E_LocalizeKey.A684) : cost.ToString();
				labelCost.IconSetActive(cost > 0);
				uiItem.SetData(itemInfo);

				// The treasure box always shows both buttons. Other items show Equip only for
				// potion types, and Get More only when a shop entry exists.
				if (itemCode == treasureBoxID)
				{
					btnEquip.SetActive(true);
					btnGetMore.SetActive(true);
				}
				else
				{
					btnEquip.SetActive(itemInfo.mItem.item_type.IsPotion);
					btnGetMore.SetActive(isCheckGetMore());
				}

				btnSell.SetActive(cost > 0);
				// Repositioned after the buttons are switched on or off, so the grid lays out only
				// the visible ones.
				gridButtons.Reposition();
				// The divider line is shown only when at least one of the three buttons is active.
				goLine.SetActive(btnEquip.CachedGameObject.activeInHierarchy || btnSell.CachedGameObject.activeInHierarchy || btnGetMore.CachedGameObject.activeInHierarchy);
				// Re-run here because the button captions depend on the item that was just set.
				onLocalize();
				SoundManager.Instance.PlayEffect(E_SoundPath.PopUpOpen01);
			}
			else
				this.itemInfo = null;
		}

		protected override void onLocalize()
		{
			var isTreasureBox = itemCode == treasureBoxID;

			// Precedence: storage, then equipped, then treasure box, then the default caption. A
			// treasure box in storage therefore gets the storage caption.
			if (isStorageGroup == true)
				btnEquip.LocalKey = E_LocalizeKey.A527;

			else if (isCurEquipped == true)
				btnEquip.LocalKey = E_LocalizeKey.A201;

			else if(isTreasureBox)
				btnEquip.LocalKey = E_LocalizeKey.A946;

			else
				btnEquip.LocalKey = E_LocalizeKey.A200;

			btnGetMore.LocalKey = isTreasureBox ? E_LocalizeKey.A945 : E_LocalizeKey.A196;
			btnSell.LocalKey = E_LocalizeKey.A179;
		}

		private void onClickedBtnEquip()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
			var isTreasureBox = itemCode == treasureBoxID;

			// A treasure box in storage falls through to the item-move branch instead of opening
			// key selection.
			if (isStorageGroup == false && isTreasureBox == true)
			{
				ShowWindow(false);
				SelectKeyUIManager.CreateUI();
			}
			else
			{
				if (InventoryManager.Instance == null)
					return;

				// The window closes here only when the move request returns false. On success,
				// InventoryUIManager's item-list update handler hides it.
				if (InventoryManager.Instance.SendItemMove(itemInfo) == false)
					ShowWindow(false);
			}

		}

		private void onClickedBtnGetMore()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
			var isTreasureBox = itemCode == treasureBoxID;

			// Follows the same split as Equip: a treasure box outside storage opens the item list,
			// and everything else opens the cash shop for its own id.
			if (isStorageGroup == false && isTreasureBox == true)
			{	
				ItemListUIManager.CreateUI();
			}
			else
			{
				if (itemInfo == null)
					return;

				CashShopUIManager.CreateUI(itemInfo.item_id);
			}
		}

		private void onClickedBtnSell()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);

			// Selling is left to the owner. With no handler assigned, the click only plays the
			// sound.
			if (onClickedBtnSellItem != null)
				onClickedBtnSellItem(itemInfo);
		}

		/// <summary>
		/// A null item is ignored, leaving the window's current state unchanged.
		/// </summary>
		public void ShowWindow(DCharItem itemInfo)
		{
			if (itemInfo == null)
				return;

			this.itemInfo = itemInfo;

			ShowWindow(true);
		}

		/// <summary>
		/// True only when ItemDataManager returns a shop entry for the item's id.
		/// </summary>
		private bool isCheckGetMore()
		{
			if (itemInfo == null)
				return false;

			var itemId = itemInfo.item_id;
			ShopItem item = ItemDataManager.Instance.GetShopItem(itemId);

			if (item == null)
				return false;

			return true;
		}
	}
}
