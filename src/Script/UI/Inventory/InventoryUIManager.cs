/*
 * Coordinates the inventory screen. init fetches every window, routes their callbacks to this
 * manager's handlers, shows the inventory, slot and character windows, and subscribes to
 * InventoryManager events, which destroy unsubscribes with the same guard. Mode changes decide
 * which side panel is visible. Item clicks are routed to info or sell popups by item kind,
 * location and whether storage is open. Manager events close popups and refresh the panels, and
 * the back key closes the popup windows.
 */
using Script.Data.Enum;
using Script.Data.Item;
using Script.Data.Manager;
using Script.GameSystem.Manager;
using Script.UI.Base;
using System.Collections.Generic;

namespace Script.UI.Inventory
{
	using GameSystem.Job;
	using ItemList;
	using MessageBox;
	using SelectKey;
	using CashShop;

	public class InventoryUIManager : UIManagerSingleton<InventoryUIManager>
	{
		public const string PATH_OF_ITEM_TEXTURE = "Public/Texture/ItemIcon/";

		private InventoryWindow mInventoryWindow;
		private CharacterInfoWindow mCharacterInfoWindow;
		private PetInfoWindow mPetInfoWindow;
		private StorageWindow mStorageWindow;
		private DetailInfoWindow mDetailInfoWindow;
		private ItemSlotWindow mItemSlotWindow;
		private ConsumableItemSellWindow mConsumableItemSellWindow;
		private EquipItemInfoWindow mEquipItemInfoWindow;
		private HaveItemListWindow mHaveItemListWindow;
		private HaveItemInfoWindow mHaveItemInfoWindow;
		private ItemSellWindow mItemSellWindow;
		private ItemCountSellWindow mItemCountSellWindow;

		public InventoryUIManager()
		{
		}

		/// <summary>
		/// Read from CharacterManager on every access rather than cached.
		/// </summary>
		private FriendData fd => CharacterManager.Instance.m_FriendData;

		protected override void init()
		{
			mInventoryWindow = this.GetWindow<InventoryWindow>();
			mCharacterInfoWindow = this.GetWindow<CharacterInfoWindow>();
			mPetInfoWindow = this.GetWindow<PetInfoWindow>();
			mStorageWindow = this.GetWindow<StorageWindow>();
			mDetailInfoWindow = this.GetWindow<DetailInfoWindow>();
			mItemSlotWindow = this.GetWindow<ItemSlotWindow>();
			mConsumableItemSellWindow = this.GetWindow<ConsumableItemSellWindow>();
			mEquipItemInfoWindow = this.GetWindow<EquipItemInfoWindow>();
			mHaveItemListWindow = this.GetWindow<HaveItemListWindow>();
			mHaveItemInfoWindow = this.GetWindow<HaveItemInfoWindow>();
			mItemSellWindow = this.GetWindow<ItemSellWindow>();
			mItemCountSellWindow = this.GetWindow<ItemCountSellWindow>();

			mInventoryWindow.onChangedInvenMode = onChangedInvenMode;
			mCharacterInfoWindow.onClickedBtnDetail = onClickedBtnDetail;
			mCharacterInfoWindow.onClickedItemInfo = onClickedItem;
			mPetInfoWindow.onClickedItemInfo = onClickedItem;
			mStorageWindow.onClickedItem = onClickedItem;
			mItemSlotWindow.onClickedItem = onClickedItem;
			mItemSlotWindow.onSelledItemList = onSelledItemList;
			mEquipItemInfoWindow.onSellItem = onSellItem;
			mHaveItemInfoWindow.onSellItem = onSellItem;
			mHaveItemListWindow.onClickedItem = onClickedItem;
			mHaveItemListWindow.onCloseWindow = onCloseHaveItemListWindow;
			mHaveItemInfoWindow.onCloseWindow = onCloseHaveItemInfoWindow;
			mConsumableItemSellWindow.onClickedBtnSellItem = onClickedBtnSell;

			// Only these three windows start visible. The others open on demand.
			mInventoryWindow.ShowWindow(true);
			mItemSlotWindow.ShowWindow(true);
			mCharacterInfoWindow.ShowWindow(true);

			// Events are subscribed only when the manager exists, and destroy removes them under
			// the same check.
			if (InventoryManager.IsInatance == true)
			{
				var manager = InventoryManager.Instance;
				manager.onUpdateItemList += onUpdateItemList;
				manager.onUpdateSellItem += onUpdateSellItem;
				manager.onChangeEquipItem += onChangeEquipItem;
				manager.onUpdateInventoryCount += onUpdateWindowWithoutSort;
				manager.onUpdateStorageCount += onUpdateStorageCount;
			}
		}


		protected override void destroy()
		{
			if (InventoryManager.IsInatance == true)
			{
				var manager = InventoryManager.Instance;
				manager.onUpdateItemList -= onUpdateItemList;
				manager.onUpdateSellItem -= onUpdateSellItem;
				manager.onChangeEquipItem -= onChangeEquipItem;
				manager.onUpdateInventoryCount -= onUpdateWindowWithoutSort;
				manager.onUpdateStorageCount -= onUpdateStorageCount;
			}
		}

		protected override void __setVisible(bool visible)
		{
		}

		private void onChangedInvenMode(E_InvenMode invenMode)
		{
			// Cancels any pending sell selection before the panels switch.
			mItemSlotWindow.SelectCancel();
			// The character panel serves both Bag and Costume. For example, Pet mode shows only
			// the pet panel.
			mCharacterInfoWindow.ShowWindow(invenMode == E_InvenMode.Bag || invenMode == E_InvenMode.Costume);
			mPetInfoWindow.ShowWindow(invenMode == E_InvenMode.Pet);
			mStorageWindow.ShowWindow(invenMode == E_InvenMode.Storage);
			// Switches between the bag and costume slot panels inside the character window. This
			// happens only when the mode actually differs.
			mCharacterInfoWindow.mInvenMode = invenMode;
			mItemSlotWindow.OnChangedInvenMode(invenMode);
			mDetailInfoWindow.ShowWindow(false);
		}

		private void onClickedBtnDetail()
		{
			if (CharacterManager.Instance == null)
				return;

			mDetailInfoWindow.SetData(fd);
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
		}

		private void onClickedItem(DCharItem itemInfo)
		{
			if (itemInfo == null)
				return;

			// The new flag is cleared even when sell selection then stops further handling.
			itemInfo.IsNew = false;

			// In sell-selection mode, clicks go no further, so no info popup opens.
			if (mItemSlotWindow.IsSelectSell == true)
				return;

			// Joinable items open the count sell window while storage is open, and the single-item
			// popup otherwise. They never reach the equipment windows.
			if (itemInfo.mItem.item_type.IsJoinable == true)
			{
				if (mStorageWindow.IsShow == true)
					mItemCountSellWindow.ShowWindow(itemInfo, true);
				else
					mConsumableItemSellWindow.ShowWindow(itemInfo);

				return;
			}

			// Equipped or stored items show their own details. An unequipped bag item, while
			// storage is hidden, instead shows whatever is equipped at its position, unless the
			// item is sealed.
			if (itemInfo.item_pos.IsCurEquipped == true || itemInfo.item_pos.IsStorageGroup == true)
				mEquipItemInfoWindow.ShowWindow(itemInfo, fd);
			else if (mStorageWindow.IsShow == false)
			{
				var tmpItem = InventoryManager.Instance == null ? null : InventoryManager.Instance.GetEquipItem(itemInfo.mItem.item_type.mItemPos);

				if (tmpItem != null && itemInfo.IsSeal == false)
					mEquipItemInfoWindow.ShowWindow(tmpItem, fd);
			}

			// An equipped item opens the list of items for its position. An unequipped bag item
			// opens its info window, with the last flag true when nothing is equipped there or the
			// item is sealed.
			if (itemInfo.item_pos.IsCurEquipped == true)
				mHaveItemListWindow.ShowWindow(itemInfo.item_pos, false);

			else if (itemInfo.item_pos.IsStorageGroup == false)
			{
				var tmpItem = InventoryManager.Instance == null ? null : InventoryManager.Instance.GetEquipItem(itemInfo.mItem.item_type.mItemPos);

				mHaveItemInfoWindow.ShowWindow(itemInfo, fd, mStorageWindow.IsShow, tmpItem == null || itemInfo.IsSeal == true);
			}
		}

		private void onSelledItemList(List<DCharItem> list)
		{
			mItemSellWindow.ShowWindow(list);
		}

		private void onCloseHaveItemListWindow()
		{
			mEquipItemInfoWindow.ShowWindow(false);
		}

		private void onCloseHaveItemInfoWindow()
		{
			if (mHaveItemListWindow.IsShow == true)
				return;

			mEquipItemInfoWindow.ShowWindow(false);
		}

		private void onSellItem(DCharItem itemInfo)
		{
			if (itemInfo == null)
				return;

			// A single item is wrapped in a list so it can use the same sell window as a
			// multi-item sale.
			var list = new List<DCharItem>();

			list.Add(itemInfo);
			mItemSellWindow.ShowWindow(list);
		}

		private void onClickedBtnSell(DCharItem itemInfo)
		{
			if (itemInfo == null)
				return;

			// The sell button in the consumable popup leads to the count-based sell window.
			mItemCountSellWindow.ShowWindow(itemInfo);
		}

		// 인벤토리의 아이템 정보가 갱신되었을 경우
		private void onUpdateItemList()
		{
			// Closes every item popup before refreshing the panels, so none keeps showing an item
			// that may have changed. The slot window is reset before it is redrawn.
			mEquipItemInfoWindow.ShowWindow(false);
			mHaveItemListWindow.ShowWindow(false);
			mHaveItemInfoWindow.ShowWindow(false);
			mConsumableItemSellWindow.ShowWindow(false);
			mItemCountSellWindow.ShowWindow(false);
			mCharacterInfoWindow.UpdateWindow();
			mPetInfoWindow.UpdateWindow();
			mStorageWindow.UpdateWindow(true);
			mItemSlotWindow.Reset();
			mItemSlotWindow.UpdateWindow(false);
		}

		// 인벤토리의 판매 아이템 정보가 갱신되었을 경우
		private void onUpdateSellItem()
		{
			mItemSlotWindow.SelectCancel();
			((WindowObject)mItemSellWindow).ShowWindow(false);
			mItemCountSellWindow.ShowWindow(false);
			mConsumableItemSellWindow.ShowWindow(false);
		}

		// 장비아이템 장착이 변경되었을 경우
		private void onChangeEquipItem()
		{
			// Only windows currently shown are refreshed. A hidden character window keeps its old
			// model until UpdateCharacter runs again.
			if (mDetailInfoWindow.IsShow == true)
				mDetailInfoWindow.UpdateWindow();

			if (mCharacterInfoWindow.IsShow == true)
				mCharacterInfoWindow.UpdateCharacter();
		}

		// 인벤토리까지는 갱신되었고 갯수 관련 업데이트면 슬롯아이템슬라이더 Sort하지 않도록 변경
		private void onUpdateWindowWithoutSort()
		{
			mItemSlotWindow.UpdateWindow(false);
		}

		private void onUpdateStorageCount()
		{
			// Storage-count updates pass false, while a full item-list update passes true.
			mStorageWindow.UpdateWindow(false);
		}

		protected override void onBackKey()
		{
			// Back closes only these popups. The inventory, slot, character, pet and storage
			// windows are not in the list.
			onCloseWindow(mDetailInfoWindow, mConsumableItemSellWindow, mHaveItemListWindow, mHaveItemInfoWindow, mItemSellWindow, mItemCountSellWindow);
		}
	}
}
