/*
 * Lists the player's storage items in a recycled scrolling grid. On show it sends a storage
 * request to the inventory manager and immediately redraws from whatever list the manager holds at
 * that moment. init binds each pooled child slot once; slot clicks go out through onClickedItem,
 * and unlock requests open a dia-priced expansion prompt. Grid rows are offset by one, and rows
 * outside the slot capacity get SetLockMode instead of item data. The title label shows the item
 * count over the capacity.
 */
using UnityEngine;
using System.Collections.Generic;
using Script.UI.Base;
using Script.GameSystem.Manager;
using Script.Data.Enum;
using Script.UI.Common;
using Script.UI.MessageBox;
using Script.Data.Item;

namespace Script.UI.Inventory
{
    public class StorageWindow : WindowObject
    {
        private UILabel labelStorageName = null;
        private UIWrapContentAdvancedTwo wrapContent = null;
        /// <summary>
        /// Maps each pooled child transform to its slot so onInitializeItem can find the slot
        /// without a component lookup.
        /// </summary>
        private Dictionary<Transform, UIItemSlot> slotDic = null;
        /// <summary>
        /// Snapshot of the storage list taken in UpdateWindow; the grid reads this list, not
        /// storageList.
        /// </summary>
        private List<DCharItem> itemInfoList = null;

        private List<DCharItem> storageList
        {
            get { return InventoryManager.Instance != null ? InventoryManager.Instance.GetItemList(E_InvenMode.Storage) : null; }
        }

        /// <summary>
        /// Slot capacity reported by the inventory manager, or 0 when there is no manager.
        /// </summary>
        private int storageSlotCount
        {
            get { return InventoryManager.Instance != null ? InventoryManager.Instance.StorageCount : 0; }
        }

        private int storageCount
        {
            get { return itemInfoList != null ? itemInfoList.Count : 0; }
        }

        public System.Action<DCharItem> onClickedItem { get; set; }

        protected override void init()
        {
            labelStorageName = GetUIContainer.Get<UILabel>("LabelStorageName");
            wrapContent = GetUIContainer.Get<UIWrapContentAdvancedTwo>("wrapContent");
            // The grid spans the maximum slot count from basis data, so slots beyond the current
            // capacity also get rows.
            wrapContent.MaxIndex = BasisType.STORAGE_MAX_SLOT.GetInt(-1);
            wrapContent.onInitializeItem = onInitializeItem;

            slotDic = new Dictionary<Transform, UIItemSlot>(wrapContent.CachedTransform.childCount);
            foreach (Transform child in wrapContent.CachedTransform)
            {
                UIItemSlot slot = child.GetComponent<UIItemSlot>();
                // Children without a slot component are skipped and never receive data.
                if (slot == null)
                    continue;

                slotDic.Add(child, slot);
                slot.IsStorage = true;
                slot.onClickedItemInfo = onClickedItemInfo;
                slot.onUnLock = onUnLock;
            }
        }

        protected override void destroy()
        {

        }

        protected override void overrideShowWindow(bool show)
        {
            if (show)
            {
                sendUserStorageItems();
                UpdateWindow();
            }
        }

        protected override void onLocalize()
        {

        }

        private void onInitializeItem(Transform tf, int wrapIndex, int realIndex)
        {
            UIItemSlot slot = slotDic.ContainsKey(tf) ? slotDic[tf] : null;
            if (slot == null)
                return;

            // realIndex is treated as 1-based. With capacity 20 and 5 items: realIndex 3 draws
            // itemInfoList[2], realIndex 8 gets null and shows as empty, realIndex 21 takes the
            // lock branch, and realIndex 0 gives -1, which also locks.
            int index = realIndex - 1;
            if (index < 0 || index >= storageSlotCount)
            {
                slot.SetLockMode(false);
                return;
            }

            // Slots inside the capacity but past the item count get null.
            DCharItem itemInfo = index < storageCount ? itemInfoList[index] : null;
            slot.SetData(itemInfo);
        }

        private void onClickedItemInfo(DCharItem itemInfo)
        {
            if (itemInfo == null)
                return;

            // Null items from empty slots never reach the outer handler.
            CustomUtils.Execute(onClickedItem, itemInfo);
        }

        private void onUnLock(bool isUseDia)
        {
            // Both values come from basis data. The default slot count only fills the prompt text;
            // the dia price is shown as the cost and checked on confirm.
            int minUnLockSlot = BasisType.STORAGE_DEFAULT_SLOT.GetInt(-1);
            int useCoin = BasisType.STORAGE_EXPAND_DIA.GetInt(-1);
            E_CoinType coinType = E_CoinType.Dia;

            EventDelegate.Callback OnClickedOk = () =>
            {
                if (InventoryManager.Instance == null)
                    return;

                // The coin check runs at confirm time, so the expand request is sent only when it
                // passes; the manager is checked again at click time.
                if (CustomUtils.CoinCheck(useCoin, coinType))
                {
                    InventoryManager.Instance.SendStorageExpand();
                }
            };

            MessageBoxUIManager.MessageBoxInitDelegate onCreateMessageBox = (instance) =>
            {
                string title = LocalUtil.ToText(E_LocalizeKey.A517);
                instance.InitTitle(title);

                string useCoinText = LocalUtil.ToText(E_LocalizeKey.A518);
                instance.InitCost(useCoinText, useCoin, coinType);
            };

            string contents = LocalUtil.ToText(E_LocalizeKey.A519, minUnLockSlot);
            MessageBoxUIManager.ShowYesNo(contents, OnClickedOk, null, null, null, onCreateMessageBox);
        }

        /// <summary>
        /// isSort true re-lays out the grid through SortBasedOnScrollMovement; false only refreshes
        /// the rows in place.
        /// </summary>
        public void UpdateWindow(bool isSort = true)
        {
            if (InventoryManager.Instance == null)
                return;

            // The snapshot is refreshed before the redraw so onInitializeItem sees the new list.
            itemInfoList = InventoryManager.Instance.GetItemList(E_InvenMode.Storage);

            if(isSort)
                wrapContent.SortBasedOnScrollMovement();
            else
                wrapContent.UpdateItem();
            updateSlotCount();
        }

        void updateSlotCount()
        {
            // Renders, for example, "Name ([ff6322]5[-]/20)", with the item count colored by the
            // NGUI color tag.
            labelStorageName.text = LocalUtil.ToText(E_LocalizeKey.A632)
                + " ([ff6322]" + storageCount + "[-]/" + storageSlotCount + ")";
        }

        void sendUserStorageItems()
        {
            if (InventoryManager.Instance == null)
                return;

            InventoryManager.Instance.SendUserStorageItems();
        }
    }
}
