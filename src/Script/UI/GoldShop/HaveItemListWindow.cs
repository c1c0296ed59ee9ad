/*
 * Lists the player's inventory items for the gold shop type currently chosen, as rows of item
 * slots in a wrap-content scroll view, and reports which slots the player has selected. Items for
 * each shop type are fetched from InventoryManager once and kept in itemDic, and onInitializeItem
 * reads that cache as rows scroll into view. UpdateWindow switches the type, fills the cache
 * through updateWindow and resets scrolling and select mode. When the inventory reports a change,
 * the cache is cleared, the current type is refetched and the visible rows are redrawn. Selection
 * changes are passed to onUpdateSelect.
 */
using UnityEngine;
using Script.UI.Base;
using System;
using System.Collections.Generic;
using Script.UI.Common;
using Script.GameSystem.Manager;
using Script.Data.Enum;

namespace Script.UI.GoldShop
{
    public class HaveItemListWindow : WindowObject
    {
        private UILabel labelUIName = null;
        private UIWrapContentAdvanced mWrapContent = null;
        private UIItemSlotList itemSlotList = null;

        /// <summary>
        /// Receives itemSlotList.SelectItemList each time the slot list reports a selection change;
        /// it stays silent while unset.
        /// </summary>
        public System.Action<List<DCharItem>> onUpdateSelect = null;

        /// <summary>
        /// Picks which cached list onInitializeItem reads; only UpdateWindow changes it.
        /// </summary>
        private E_GoldShopType shopType;
        /// <summary>
        /// Cache keyed by shop type; the entries are dropped on inventory update so the next
        /// updateWindow rebuilds them from InventoryManager.
        /// </summary>
        private Dictionary<E_GoldShopType, List<DCharItem>> itemDic = new Dictionary<E_GoldShopType, List<DCharItem>>(5);

        private int maxCount // 소지품 최대 개수
        {
            get
            {
                return NonCreateSingleton<InventoryManager>.Instance != null ? NonCreateSingleton<InventoryManager>.Instance.InventoryCount : 0;
            }
        }

        /// <summary>
        /// Row count is set once from the inventory capacity at init (0 when InventoryManager is
        /// missing), so later capacity changes do not alter MaxIndex here.
        /// </summary>
        protected override void init()
        {
            this.labelUIName = this.GetUIContainer.Get<UILabel>("labelUIName");
            this.mWrapContent = this.GetUIContainer.Get<UIWrapContentAdvanced>("mWrapContent");
            this.itemSlotList = this.GetUIContainer.Get<UIItemSlotList>("itemSlotList");

            this.mWrapContent.cullContent = false;
            this.mWrapContent.onInitializeItem = onInitializeItem;

            int count = NonCreateSingleton<InventoryManager>.Instance != null ? NonCreateSingleton<InventoryManager>.Instance.InventoryCount : 0;
            this.mWrapContent.MaxIndex = this.itemSlotList.SetIndex(count);
            this.itemSlotList.onSelectUpdate = onSelectUpdate;

            // The subscription made here is removed in destroy, so the manager keeps no handler
            // for a destroyed window.
            if (NonCreateSingleton<InventoryManager>.Instance != null)
            {
                NonCreateSingleton<InventoryManager>.Instance.onUpdateItemList += onUpdateItemList;
            }
        }

        protected override void destroy()
        {
            if (NonCreateSingleton<InventoryManager>.Instance != null)
            {
                NonCreateSingleton<InventoryManager>.Instance.onUpdateItemList -= onUpdateItemList;
            }
        }

        protected override void overrideShowWindow(bool show)
        {
            if (show)
            {
                this.updateWindow();
            }
        }

        protected override void onLocalize()
        {
        }

        /// <summary>
        /// Fills one row of slots. realIndex 1 gives startIndex 0, so with 4 slots per row,
        /// realIndex 4 covers items 12 to 15. If capacity is 20 and 12 items are cached, those four
        /// slots get SetData(null). realIndex 6 covers 20 to 23, which are at or past capacity, so
        /// they get SetLockMode(false).
        /// </summary>
        private void onInitializeItem(Transform tf, int wrapIndex, int realIndex)
        {
            List<UIItemSlot> slotList = this.itemSlotList.GetSlotList(tf);
            if (slotList == null) return;

            int startIndex = (realIndex - 1) * slotList.Count;
            for (int i = 0; i < slotList.Count; ++i)
            {
                if (this.itemDic.ContainsKey(this.shopType))
                {
                    int dataCount = this.itemDic[this.shopType].Count;
                    if (startIndex < this.maxCount)
                    {
                        if (startIndex < dataCount)
                        {
                            slotList[i].SetData(this.itemDic[this.shopType][startIndex]);
                        }
                        else
                        {
                            slotList[i].SetData(null);
                        }
                    }
                    else
                    {
                        slotList[i].SetLockMode(false);
                    }
                }
                else
                {
                    // With no cached list for the current type, every slot in the row gets
                    // SetLockMode(false) instead of data.
                    slotList[i].SetLockMode(false);
                }

                ++startIndex;
            }

            this.itemSlotList.UpdateToggle(tf);
        }

        private void onSelectUpdate()
        {
            if (this.onUpdateSelect != null) this.onUpdateSelect(this.itemSlotList.SelectItemList);
        }

        /// <summary>
        /// Drops every type's cache so each type is rebuilt from the inventory when next shown.
        /// </summary>
        private void onUpdateItemList()
        {
            this.itemDic.Clear();
            // Only the current type is refetched at once; other types are rebuilt when
            // updateWindow next runs for them.
            this.updateWindow();
            this.mWrapContent.UpdateItem();
        }

        /// <summary>
        /// Returns at once when the type is unchanged, so scrolling and selection are not reset.
        /// Otherwise it refreshes the list if already shown, or shows the window.
        /// </summary>
        public void UpdateWindow(E_GoldShopType shopType)
        {
            if (this.shopType == shopType) return;
            this.shopType = shopType;

            if (this.IsShow) this.updateWindow();
            else this.ShowWindow(true);

            this.ResetWrapContent();
        }

        public void ResetWrapContent()
        {
            this.mWrapContent.SortBasedOnScrollMovement();

            // Select mode is turned off before being set, so a switch between two select-mode
            // types, such as Decompose to Pet, still passes through off.
            this.itemSlotList.SetSelectMode(false);
            this.itemSlotList.SetSelectMode((this.shopType == E_GoldShopType.Decompose || this.shopType == E_GoldShopType.Costume || this.shopType == E_GoldShopType.Pet));
        }

        private void updateWindow()
        {
            if (NonCreateSingleton<InventoryManager>.Instance == null) return;

            if (this.itemDic.ContainsKey(this.shopType) == false)
            {
                List<DCharItem> list = NonCreateSingleton<InventoryManager>.Instance.GetItemList(this.shopType);
                // A null result is stored as an empty list, so slots show as empty rather than
                // locked. The list is copied, so the cache keeps the items as they were at fetch
                // time.
                this.itemDic.Add(this.shopType, list != null ? new List<DCharItem>(list) : new List<DCharItem>());
            }
        }
    }
}
