/*
 * Coordinates the four material slot lists of the gold shop's enhancement screen: main, sub,
 * assist and decompose. Each list is told by its ListType which role it has. One shared
 * GoldShopItemList per detail type is built at init and passed to the lists with the current type
 * and item. Changing the main item through the mMainItemInfo setter refills the sub and assist
 * lists and notifies onUpdateMainData. Material clicks go out through onShowItemCountWindow for
 * count entry and onUpdateDataList for the chosen set. SetData, SetMainData and OnFinished are the
 * entry points that switch type or refresh after an operation.
 */
using UnityEngine;
using Script.UI.Base;
using System.Collections.Generic;
using Script.Data.Enum;
using System;
using Script.UI.Common;
using Script.UI.Tutorial;
using Script.GameSystem.Manager;

namespace Script.UI.GoldShop
{
    public class MaterialItemWindow : WindowObject
    {
        // ----- 재료 아이템 목록 -----
        private DCharItem mainItemInfo = null;
        /// <summary>
        /// Current detail type; it picks the GoldShopItemList that updateMainSlotList and
        /// updateSubSlotList pass to the lists.
        /// </summary>
        private E_DetailType type;

        /// <summary>
        /// Holds the four lists in init order; all of them share the same two click handlers and
        /// are told apart by ListType.
        /// </summary>
        private List<UIMaterialItemList> materialItemList = new List<UIMaterialItemList>();
        /// <summary>
        /// Filled once in init with an entry for every E_DetailType except None. Types that
        /// getGoldShopItemList does not handle map to null.
        /// </summary>
        private Dictionary<E_DetailType, GoldShopData.GoldShopItemList> goldShopItemListDic = new Dictionary<E_DetailType, GoldShopData.GoldShopItemList>();

        private GoldShopData.GoldShopItemList mUpgrade = null;
        private GoldShopData.GoldShopItemList mUpgradeByStone = null;
        private GoldShopData.GoldShopItemList mUpgradeNext = null;
        private GoldShopData.GoldShopItemList mDecompose = null;
        private GoldShopData.GoldShopItemList mSoul = null;
        private GoldShopData.GoldShopItemList mOption = null;

        private GoldShopData.GoldShopItemList mCostumeCompose = null;
        private GoldShopData.GoldShopItemList mCostumeComposeAdvance = null;

        private GoldShopData.GoldShopItemList mPetGrowth = null;
        private GoldShopData.GoldShopItemList mPetGrowthByFood = null;
        private GoldShopData.GoldShopItemList mPetEvolution = null;

        public Action<E_MaterialListType, DCharItem, int> onShowItemCountWindow { get; set; }
        public Action<DCharItem> onUpdateMainData { get; set; }
        public Action<E_MaterialListType, List<DCharItem>> onUpdateDataList { get; set; }

        /// <summary>
        /// Write-only. Assigning the same item does nothing; a new item refills the sub and assist
        /// lists and then notifies onUpdateMainData, which may receive null.
        /// </summary>
        private DCharItem mMainItemInfo
        {
            set
            {
                if (this.mainItemInfo == value) return;

                this.mainItemInfo = value;

                this.updateSubSlotList(this.mainItemInfo);

                if (this.onUpdateMainData != null) this.onUpdateMainData(this.mainItemInfo);
            }
        }
        /// <summary>
        /// One buffer shared by the sub, assist and decompose lists. The same instance is handed to
        /// onUpdateDataList, so its contents change on the next click.
        /// </summary>
        private List<DCharItem> itemInfoList = new List<DCharItem>();

        protected override void init()
        {
            UIMaterialItemList mainItemList = this.GetUIContainer.Get<UIMaterialItemList>("mainItemList");
            UIMaterialItemList subItemList = this.GetUIContainer.Get<UIMaterialItemList>("subItemList");
            UIMaterialItemList assistItemList = this.GetUIContainer.Get<UIMaterialItemList>("assistItemList");
            UIMaterialItemList decomposeItemList = this.GetUIContainer.Get<UIMaterialItemList>("decomposeItemList");

            this.materialItemList.Add(mainItemList);
            this.materialItemList.Add(subItemList);
            this.materialItemList.Add(assistItemList);
            this.materialItemList.Add(decomposeItemList);

            for (int i = 0; i < this.materialItemList.Count; ++i)
            {
                this.materialItemList[i].onClickedItem = onClickedItem;
                this.materialItemList[i].onClickedItemList = onClickedItemList;
            }

            // ItemList
            foreach (E_DetailType detailType in Enum.GetValues(typeof(E_DetailType)))
            {
                if (detailType == E_DetailType.None) continue;

                this.goldShopItemListDic.Add(detailType, this.getGoldShopItemList(detailType));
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
        }

        /// <summary>
        /// Only sub and assist clicks open the count window. Main and decompose clicks are ignored
        /// here and arrive through onClickedItemList instead.
        /// </summary>
        private void onClickedItem(E_MaterialListType listType, DCharItem itemInfo, int maxItemSize)
        {
            switch (listType)
            {
                case E_MaterialListType.Sub:
                case E_MaterialListType.Assist:
                    if (this.onShowItemCountWindow != null) this.onShowItemCountWindow(listType, itemInfo, maxItemSize);
                    break;
            }
        }

        private void onClickedItemList(E_MaterialListType listType, List<DCharItem> clickedItemList)
        {
            switch (listType)
            {
                case E_MaterialListType.Main:
                    // An empty selection clears the main item, which also refills the sub and
                    // assist lists with null.
                    this.mMainItemInfo = clickedItemList.Count <= 0 ? null : clickedItemList[0];
                    break;

                case E_MaterialListType.Sub:
                case E_MaterialListType.Assist:
                case E_MaterialListType.Decompose:
                    // An unchanged selection is dropped before the buffer is rewritten, so
                    // listeners are not notified twice for the same set.
                    if (CustomUtils.ListEquals(this.itemInfoList, clickedItemList)) return;

                    this.itemInfoList.Clear();
                    this.itemInfoList.AddRange(clickedItemList);

                    if (this.onUpdateDataList != null) this.onUpdateDataList(listType, this.itemInfoList);
                    break;
            }
        }

        /// <summary>
        /// After an operation finishes, decompose clears the main lists. Other types re-read the
        /// main item from the inventory by position and number, so its slot shows the updated item.
        /// This returns early if there is no main item or no InventoryManager.
        /// </summary>
        public void OnFinished()
        {
            if (this.type == E_DetailType.Decompose)
            {
                this.updateMainSlotList(null);
            }
            else
            {
                if (this.mainItemInfo == null) return;
                if (NonCreateSingleton<InventoryManager>.Instance == null) return;

                DCharItem itemInfo = NonCreateSingleton<InventoryManager>.Instance.GetItem(this.mainItemInfo.item_pos, this.mainItemInfo.item_no);
        
                this.updateMainSlotList(itemInfo);
            }
        }

        public void SetMainData(DCharItem itemInfo, E_GoldShopType shopType)
        {
            this.SetMainData(itemInfo, GoldShopUtils.ToMainDetailType(shopType));
        }

        /// <summary>
        /// Sets the type before filling, since updateMainSlotList picks its item list from
        /// this.type. The Option type also clears the sub and assist lists.
        /// </summary>
        public void SetMainData(DCharItem itemInfo, E_DetailType detailType_)
        {
            this.type = detailType_;
            this.updateMainSlotList(itemInfo);

            if (detailType_ == E_DetailType.Option)
            {
                this.updateSubSlotList(null);
            }
        }

        /// <summary>
        /// Ids of zero or less are ignored; the rest are forwarded only to the sub and assist
        /// lists.
        /// </summary>
        public void UpdateSelect(int itemID)
        {
            if (itemID <= 0) return;

            for (int i = 0; i < this.materialItemList.Count; ++i)
            {
                if (this.materialItemList[i].ListType == E_MaterialListType.Sub || this.materialItemList[i].ListType == E_MaterialListType.Assist)
                {
                    this.materialItemList[i].UpdateSelect(itemID);
                }
            }
        }

        /// <summary>
        /// Returns early when the type is unchanged. With isReset, the main lists are cleared, and
        /// the sub lists are also cleared if there is no main item or the type is Decompose.
        /// Without isReset, only the sub lists are refilled for the new type with the kept main
        /// item.
        /// </summary>
        public void SetData(E_DetailType type, bool isReset)
        {
            if (this.type == type) return;

            this.type = type;

            if (isReset)
            {
                if (this.mainItemInfo == null || type == E_DetailType.Decompose)
                {
                    this.updateMainSlotList(null);
                    this.updateSubSlotList(null);
                }
                else
                {
                    this.updateMainSlotList(null);
                }
            }
            else
            {
                this.updateSubSlotList(this.mainItemInfo);
            }
        }

        public void SetRestriction(bool isRestriction)
        {
            // Find returns the first list whose type is Sub; if none is present, the call does
            // nothing.
            UIMaterialItemList materialItem = this.materialItemList.Find(a => a.ListType == E_MaterialListType.Sub);
            if (materialItem == null) return;

            materialItem.SetRestriction(isRestriction);
        }

        /// <summary>
        /// Updates only the main and decompose lists; mainItemInfo itself is not changed here.
        /// </summary>
        private void updateMainSlotList(DCharItem itemInfo)
        {
            GoldShopData.GoldShopItemList itemList = this.goldShopItemListDic.ContainsKey(this.type) ? this.goldShopItemListDic[this.type] : null;

            for (int i = 0; i < this.materialItemList.Count; ++i)
            {
                if (this.materialItemList[i].ListType == E_MaterialListType.Main || this.materialItemList[i].ListType == E_MaterialListType.Decompose)
                {
                    this.materialItemList[i].SetData(itemList, this.type, itemInfo);
                }
            }
        }

        /// <summary>
        /// Updates only the sub and assist lists with the current type's item list, which may be
        /// null for an unmapped type.
        /// </summary>
        private void updateSubSlotList(DCharItem itemInfo)
        {
            GoldShopData.GoldShopItemList itemList = this.goldShopItemListDic.ContainsKey(this.type) ? this.goldShopItemListDic[this.type] : null;

            for (int i = 0; i < this.materialItemList.Count; ++i)
            {
                if (this.materialItemList[i].ListType == E_MaterialListType.Sub || this.materialItemList[i].ListType == E_MaterialListType.Assist)
                {
                    this.materialItemList[i].SetData(itemList, this.type, itemInfo);
                }
            }
        }

        /// <summary>
        /// Creates each type's item list object on first request and returns the same instance
        /// afterwards. Compose and AdvancedCompose map to the costume classes, and Growth,
        /// GrowthByFood and Evolution map to the pet classes.
        /// </summary>
        private GoldShopData.GoldShopItemList getGoldShopItemList(E_DetailType type)
        {
            switch (type)
            {
                case E_DetailType.Upgrade:
                    if (this.mUpgrade == null) this.mUpgrade = new GoldShopData.GoldShopItemList_Upgrade();
                    return this.mUpgrade;

                case E_DetailType.UpgradeByStone:
                    if (this.mUpgradeByStone == null) this.mUpgradeByStone = new GoldShopData.GoldShopItemList_UpgradeByStone();
                    return this.mUpgradeByStone;

                case E_DetailType.UpgradeNext:
                    if (this.mUpgradeNext == null) this.mUpgradeNext = new GoldShopData.GoldShopItemList_UpgradeNext();
                    return this.mUpgradeNext;

                case E_DetailType.Decompose:
                    if (this.mDecompose == null) this.mDecompose = new GoldShopData.GoldShopItemList_Decompose();
                    return this.mDecompose;

                case E_DetailType.Soul:
                    if (this.mSoul == null) this.mSoul = new GoldShopData.GoldShopItemList_Soul();
                    return this.mSoul;

                case E_DetailType.Option:
                    if (this.mOption == null) this.mOption = new GoldShopData.GoldShopItemList_Option();
                    return this.mOption;

                case E_DetailType.Compose:
                    if (this.mCostumeCompose == null) this.mCostumeCompose = new GoldShopData.GoldShopItemList_CostumeCompose();
                    return this.mCostumeCompose;

                case E_DetailType.AdvancedCompose:
                    if (this.mCostumeComposeAdvance == null) this.mCostumeComposeAdvance = new GoldShopData.GoldShopItemList_CostumeComposeAdvance();
                    return this.mCostumeComposeAdvance;

                case E_DetailType.Growth:
                    if (this.mPetGrowth == null) this.mPetGrowth = new GoldShopData.GoldShopItemList_PetGrowth();
                    return this.mPetGrowth;

                case E_DetailType.GrowthByFood:
                    if (this.mPetGrowthByFood == null) this.mPetGrowthByFood = new GoldShopData.GoldShopItemList_PetGrowthByFood();
                    return this.mPetGrowthByFood;

                case E_DetailType.Evolution:
                    if (this.mPetEvolution == null) this.mPetEvolution = new GoldShopData.GoldShopItemList_PetEvolution();
                    return this.mPetEvolution;
            }

            // Any detail type not listed above gets null, and init stores that null in the
            // dictionary.
            return null;
        }
    }
}
