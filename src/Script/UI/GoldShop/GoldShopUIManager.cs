/*
 * Builds the gold shop screen. It finds the shop windows, wires their callbacks to the shared
 * material, count, result, block and option-change windows, and shows the shop window whose
 * ShopType matches the current type while hiding the rest. Data from the material and count
 * windows goes to the first shop window whose ShopType matches shopType. Tab changes pass through
 * the mShopType setter, while the Quick entry points force a shop type and a main item from
 * outside and then sync the tab bar. Each shop window is subscribed to InventoryManager events in
 * init and unsubscribed in destroy.
 */
using System;
using System.Collections.Generic;
using Script.Data.Enum;
using Script.GameSystem.Manager;
using UnityEngine;

namespace Script.UI.GoldShop
{

    internal static class GoldShopUtils
    {
        /// <summary>
        /// Costume maps to Compose and Pet to Growth; any shop type without a case yields
        /// E_DetailType.None.
        /// </summary>
        public static E_DetailType ToMainDetailType (this E_GoldShopType shopType)
        {
            switch (shopType) {
            case E_GoldShopType.Upgrade:
                return E_DetailType.Upgrade;
            case E_GoldShopType.Decompose:
                return E_DetailType.Decompose;
            case E_GoldShopType.Soul:
                return E_DetailType.Soul;
            case E_GoldShopType.Costume:
                return E_DetailType.Compose;
            case E_GoldShopType.Pet:
                return E_DetailType.Growth;
            default:
                return E_DetailType.None;
            }
        }
    }

    public class GoldShopUIManager : Base.UIManagerSingleton<GoldShopUIManager>
    {
        private GoldShopTitleWindow mGoldShopTitleWindow;
        private GoldShopTabWindow mGoldShopTabWindow;
        private SoulWindow mSoulWindow;
        private MaterialItemWindow mMaterialItemWindow;
        private ItemCountWindow mItemCountWindow;
        private ResultWindow mResultWindow;
        private BlockWindow mBlockWindow;
        private CapsuleRessultWindow mCapsuleRessultWindow;

        private E_GoldShopType shopType;
        /// <summary>
        /// Filled in the order Upgrade, Decompose, Soul, Costume, Pet. The routing loops stop at
        /// the first ShopType match, so an earlier entry wins if two windows share a type.
        /// </summary>
        private List<GoldShopWindow> shopWindowList = new List<GoldShopWindow> ();

        /// <summary>
        /// Ignores an unchanged value, so picking the tab that is already open does not show or
        /// hide windows again.
        /// </summary>
        private E_GoldShopType mShopType {
            set {
                if (shopType == value)
                    return;
                shopType = value;
                updateWindow ();
            }
        }

        public System.Action<E_ServerReceiveType> onFinishedUpgrade{ get; set; }

        protected override void init ()
        {
            {
                mGoldShopTitleWindow = this.GetWindow<GoldShopTitleWindow> ();
                mGoldShopTabWindow = this.GetWindow<GoldShopTabWindow> ();
                mMaterialItemWindow = this.GetWindow<MaterialItemWindow> ();
                mItemCountWindow = this.GetWindow<ItemCountWindow> ();
                var decomposeWindow = this.GetWindow<DecomposeWindow> ();
                mSoulWindow = this.GetWindow<SoulWindow> ();

                shopWindowList.Add (this.GetWindow<UpgradeWindow> ());
                shopWindowList.Add (decomposeWindow);
                shopWindowList.Add (mSoulWindow);
                shopWindowList.Add (this.GetWindow<CostumeWindow> ());
                shopWindowList.Add (this.GetWindow<PetWindow> ());
                mResultWindow = this.GetWindow<ResultWindow> ();
                mBlockWindow = this.GetWindow<BlockWindow> ();
                mCapsuleRessultWindow = this.GetWindow<CapsuleRessultWindow> ();

                // Two handlers sit on the same event: this one switches the shop windows, and the
                // next one renames the title.
                mGoldShopTabWindow.onChangedShopType += (E_GoldShopType shopType_) => {
                    mShopType = shopType_;
                };
                mGoldShopTabWindow.onChangedShopType += mGoldShopTitleWindow.UpdateShopName;

                mMaterialItemWindow.onShowItemCountWindow = mItemCountWindow.SetData;
                mMaterialItemWindow.onUpdateMainData = onUpdateMainData;
                mMaterialItemWindow.onUpdateDataList = onUpdateDataList;

                mItemCountWindow.onFinishedSelect = onFinishedSelect;

                // Every shop window gets the same material, block and result hooks, so those
                // shared windows serve whichever shop is visible.
                for (int i = 0; i < shopWindowList.Count; ++i) {
                    shopWindowList [i].onUpdateWindow = onUpdateWindow;
                    shopWindowList [i].onClickedItemSlot = showItemInfo;

                    shopWindowList [i].onSubItemLock = mMaterialItemWindow.SetRestriction;
                    shopWindowList [i].onUpdateItemList = mMaterialItemWindow.OnFinished;
                    shopWindowList [i].onUpdateSelect = mMaterialItemWindow.UpdateSelect;
                    shopWindowList [i].onShowBlockWindow = mBlockWindow.ShowAniWindow;
                    shopWindowList [i].onShowResultWindow = onReceiveProtocol;


                    // destroy removes these same two handlers under the same null check, keeping
                    // subscriptions and removals matched.
                    if (InventoryManager.Instance != null) {
                        InventoryManager.Instance.onAddItem += shopWindowList [i].OnAddItem;
                        InventoryManager.Instance.onGoldShopServerReceive += shopWindowList [i].ReceiveProtocol;
                    }
                }

                decomposeWindow.onSaveSoulCount = mResultWindow.SaveSoulCount;

                mSoulWindow.onShowChangeOptionPopup = mCapsuleRessultWindow.ShowWindow;

                // The title, tab and material windows stay open for the life of the screen;
                // updateWindow below decides which shop window shows.
                mGoldShopTitleWindow.ShowWindow (true);
                mGoldShopTabWindow.ShowWindow (true);
                mMaterialItemWindow.ShowWindow (true);
            }

            updateWindow ();
        }

        protected override void destroy ()
        {
            for (int i = 0; i < shopWindowList.Count; ++i) {
                if (InventoryManager.Instance != null) {
                    InventoryManager.Instance.onAddItem -= shopWindowList [i].OnAddItem;
                    InventoryManager.Instance.onGoldShopServerReceive -= shopWindowList [i].ReceiveProtocol;
                }
            }
        }

        protected override void __setVisible (bool visible)
        {
        }

        /// <summary>
        /// If no entry matches shopType, every shop window is hidden.
        /// </summary>
        private void updateWindow ()
        {
            for (int i = 0; i < shopWindowList.Count; ++i) {
                bool isOwned = shopType == shopWindowList [i].ShopType;
                shopWindowList [i].ShowWindow (isOwned);
            }
        }

        /// <summary>
        /// Only the matching shop window gets the item, found the same way as in updateWindow.
        /// </summary>
        private void onUpdateMainData (DCharItem itemInfo)
        {
            for (int i = 0; i < shopWindowList.Count; ++i) {
                bool isOwned = shopType == shopWindowList [i].ShopType;
                if (isOwned) {
                    shopWindowList [i].SetMainData (itemInfo);
                    break;
                }
            }
        }

        private void onUpdateDataList (E_MaterialListType listType, List<DCharItem> itemInfoList)
        {
            for (int i = 0; i < shopWindowList.Count; ++i) {
                bool isOwned = shopType == shopWindowList [i].ShopType;
                if (isOwned) {
                    shopWindowList [i].SetDataList (listType, itemInfoList);
                    break;
                }
            }
        }

        private void onFinishedSelect (E_MaterialListType listType, DCharItem itemInfo, int size)
        {
            for (int i = 0; i < shopWindowList.Count; ++i) {
                bool isOwned = shopType == shopWindowList [i].ShopType;
                if (isOwned) {
                    shopWindowList [i].SetSubData (listType, itemInfo, size);
                    break;
                }
            }
        }

        private void onUpdateWindow (E_DetailType type, bool isReset)
        {
            mMaterialItemWindow.SetData (type, isReset);
        }

        private void showItemInfo (DCharItem itemInfo)
        {
            if (itemInfo == null)
                return;
        }

        /// <summary>
        /// The result window gets the data before any outside listener on onFinishedUpgrade
        /// receives the receive type.
        /// </summary>
        private void onReceiveProtocol (E_ServerReceiveType receiveType, DCharItem itemInfo)
        {
            mResultWindow.SetData (receiveType, itemInfo);
            CustomUtils.Execute (onFinishedUpgrade, receiveType);
        }

        private ResultWindow onShowResetWindow ()
        {
            mResultWindow.ShowWindow (true);
            return mResultWindow;
        }

        public void QuickUpgradeItem (DCharItem itemInfo)
        {
            updateQuickMode (itemInfo, E_GoldShopType.Upgrade);
        }

        public void QuickApartItem (DCharItem itemInfo)
        {
            updateQuickMode (itemInfo, E_GoldShopType.Decompose);
        }

        public void QuickSoulItem (DCharItem itemInfo)
        {
            updateQuickMode (itemInfo, E_GoldShopType.Soul);
        }

        public void QuickCostumeItem (DCharItem itemInfo)
        {
            updateQuickMode (itemInfo, E_GoldShopType.Costume);
        }

        public void QuickPetItem (DCharItem itemInfo)
        {
            updateQuickMode (itemInfo, E_GoldShopType.Pet);
        }

        public void QuickChangeOptionItem (DCharItem iteminfo)
        {
            // Opens the Soul shop in Option detail mode. SetOptionChangeMode runs only after the
            // main item has been set.
            updateQuickMode (iteminfo, E_GoldShopType.Soul, E_DetailType.Option);
            mSoulWindow.SetOptionChangeMode ();
        }

        /// <summary>
        /// Writes the field directly instead of going through mShopType, so updateWindow runs even
        /// when the type is unchanged. If SetShopType raises onChangedShopType, the setter then
        /// sees the same value and returns.
        /// </summary>
        private void updateQuickMode (DCharItem itemInfo, E_GoldShopType shopType_)
        {
            shopType = shopType_;
            updateWindow ();
            mGoldShopTabWindow.SetShopType (shopType);
            mMaterialItemWindow.SetMainData (itemInfo, shopType_);
        }

        /// <summary>
        /// Works like the other overload, except that the material window gets an explicit detail
        /// type instead of the shop type.
        /// </summary>
        private void updateQuickMode (DCharItem itemInfo, E_GoldShopType shopType_, E_DetailType detailType_)
        {
            shopType = shopType_;
            updateWindow ();
            mGoldShopTabWindow.SetShopType (shopType);
            mMaterialItemWindow.SetMainData (itemInfo, detailType_);
        }
    }
}
