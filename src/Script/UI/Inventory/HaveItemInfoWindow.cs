/*
 * Shows the detail panel for one owned item together with its action buttons: equip or storage
 * move, unseal, upgrade, decompose and sell. A caller passes the item to the public ShowWindow
 * overload, which stores it with the friend data and the storage flag. The base ShowWindow(true)
 * then runs updateWindow, which fills the inner item view and picks the visible buttons and their
 * labels. The bool flag properties read the stored item and fall back to false once hiding clears
 * it. Upgrade and decompose either open the contents shop directly or, when shop events are in the
 * scene and no world map UI exists, send the player to a shop event through goNPC and destroy the
 * inventory UI. Selling is handed to whoever subscribes to onSellItem.
 */
using UnityEngine;
using System;
using Script.UI.Common;
using Script.UI.CashShop;
using Script.UI.WorldMap;
using Script.UI.MessageBox;
using Script.UI.Base;
using Script.UI.ContentsShop;
using Script.GameSystem.Manager;
using Script.UI.Event;
using Script.GameSystem.Autotargeting;
using Script.Data.Enum;
using Script.UI.ContentsShop.Data;

namespace Script.UI.Inventory
{
    public class HaveItemInfoWindow : WindowObject
    {
        /// <summary>
        /// Invoked when the window hides, after the item and friend data have been cleared and the
        /// inner view reset.
        /// </summary>
        public Action onCloseWindow { get; set; }
        /// <summary>
        /// Receives the shown item when the sell button is pressed; the window sends no sell
        /// request itself.
        /// </summary>
        public Action<DCharItem> onSellItem { get; set; }

        private ItemInfoWindow mItemInfoWindow;
        private UIButton btnClose;
        private UIButtonHelper btnEquip;
        private UIButtonHelper btnUpgrade;
        private UIButtonHelper btnApart;
        private UIButtonHelper btnSell;
        private UIWidget backgroundWidget;

        /// <summary>
        /// The item set by ShowWindow; every flag property below reads it and yields false while it
        /// is null.
        /// </summary>
        private DCharItem itemInfo;
        private FriendData fd;
        /// <summary>
        /// When true, the equip button becomes a storage move and its label switches to A526.
        /// </summary>
        private bool isShowStorage;

        protected override void init()
        {
            mItemInfoWindow = GetUIContainer.Get<ItemInfoWindow>("mItemInfoWindow");
            btnClose = GetUIContainer.Get<UIButton>("btnClose");
            btnEquip = GetUIContainer.Get<UIButtonHelper>("btnEquip");
            btnUpgrade = GetUIContainer.Get<UIButtonHelper>("btnUpgrade");
            btnApart = GetUIContainer.Get<UIButtonHelper>("btnApart");
            btnSell = GetUIContainer.Get<UIButtonHelper>("btnSell");
            // The background is looked up as a UISprite but kept as a UIWidget, since only its
            // bottom anchor is changed.
            backgroundWidget = GetUIContainer.Get<UISprite>("SideBG");

            EventDelegate.Add(btnClose.onClick, onClickedBtnClose);
            EventDelegate.Add(btnEquip.onClick, onClickedBtnEquip);
            EventDelegate.Add(btnUpgrade.onClick, onClickedBtnUpgrade);
            EventDelegate.Add(btnApart.onClick, onClickedBtnApart);
            EventDelegate.Add(btnSell.onClick, onClickedBtnSell);
        }

        protected override void destroy() { }

        protected override void overrideShowWindow(bool show)
        {
            if (show)
                updateWindow();
            else
            {
                // Clearing happens before the callback runs, so a close handler sees this window
                // with no item and every flag false.
                itemInfo = null;
                fd = null;
                mItemInfoWindow.Init();
                CustomUtils.Execute(onCloseWindow);
            }
        }

        protected override void onLocalize()
        {
            // The upgrade key set right after this call replaces the item-specific one;
            // updateWindow calls updateLocalizeButton again, so the specific label returns on the
            // next show.
            updateLocalizeButton();
            btnUpgrade.LocalKey = E_LocalizeKey.A202;
            btnApart.LocalKey = E_LocalizeKey.A203;
            btnSell.LocalKey = E_LocalizeKey.A179;
        }

        private bool isSeal
        {
            get { return itemInfo != null ? itemInfo.IsSeal : false; }
        }

        private bool isUpgrade
        {
            get { return itemInfo != null ? itemInfo.IsUpgradable : false; }
        }

        private bool isUpgradeNext
        {
            get { return itemInfo != null ? itemInfo.IsUpgradeNext : false; }
        }

        private bool isDecompose
        {
            get { return itemInfo != null ? itemInfo.IsDecomposable : false; }
        }

        private bool isCostumeCompose
        {
            get { return itemInfo != null ? itemInfo.IsCostumeCompose : false; }
        }

        private bool isPetGrowth
        {
            get { return itemInfo != null ? itemInfo.IsPetGrowth : false; }
        }

        private bool isPetEvolution
        {
            get { return itemInfo != null ? itemInfo.IsPetEvolution : false; }
        }

        /// <summary>
        /// Sell is offered only for a positive sell price; an item with SellGold 0 gets no sell
        /// button.
        /// </summary>
        private bool isSell
        {
            get { return itemInfo != null ? itemInfo.SellGold > 0 : false; }
        }

        private void onClickedBtnClose()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnBack01);
            ShowWindow(false);
        }

        private void onClickedBtnEquip()
        {
            if (NonCreateSingleton<InventoryManager>.Instance == null)
                return;
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
            if (isShowStorage)
            {
                // In storage mode the item is moved with the storage flag, and the window closes
                // only when SendItemMove returns false.
                if (!NonCreateSingleton<InventoryManager>.Instance.SendItemMove(itemInfo, true))
                    ShowWindow(false);
            }
            else
            {
                // A sealed item turns equip into an unseal action, matching the A1089 label from
                // updateLocalizeButton, and never reaches SendItemMove.
                if (isSeal)
                {
                    // 봉인해제
                    int itemCode = BasisType.GetItemID(E_BasisItem.SEAL_OFF_SCROLL);
                    DCharItem charItem = NonCreateSingleton<InventoryManager>.Instance != null ?
                                        NonCreateSingleton<InventoryManager>.Instance.GetItem(ItemPos.INVEN, itemCode) : null;
                    // With no seal-off scroll in the bag, or an empty stack of it, the dialog
                    // offers the cash shop entry for that scroll instead.
                    if (charItem == null || charItem.size == 0)
                    {
                        // 구매
                        MessageBoxUIManager.ShowYesNo(
                            LocalUtil.ToText(E_LocalizeKey.A1087),
                            () =>
                            {
                                CashShopUIManager.CreateUI(itemCode);
                            });
                    }
                    else
                    {
                        // 봉인해제 패킷 전송
                        MessageBoxUIManager.ShowYesNo(
                            LocalUtil.ToText(E_LocalizeKey.A1088),
                            () =>
                            {
                                // The manager is checked again because this callback runs later,
                                // when the player confirms the dialog.
                                if (NonCreateSingleton<InventoryManager>.Instance != null)
                                    NonCreateSingleton<InventoryManager>.Instance.SendItemSealOff(itemInfo);
                            });
                    }
                    return;
                }
                if (!NonCreateSingleton<InventoryManager>.Instance.SendItemMove(itemInfo))
                    ShowWindow(false);
            }
        }

        private void onClickedBtnUpgrade()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);

            // The scene is searched for shop events on every click; their presence picks between
            // opening the shop here and walking to an NPC.
            var eventList = GameObject.FindObjectsOfType<ContentsShopEvent>();

            // Tabs are tried in the order pet, costume, then upgrade; if no flag is set, nothing
            // opens.
            if (eventList == null || eventList.Length == 0 || UIManagerSingleton<WorldMapUIManager>.IsCreated == true)
            {
                if (isPetEvolution || isPetGrowth)
                    ContentsShopUIManager.CreateUI(Script.UI.ContentsShop.Data.E_ContentsShopTab.Pet, itemInfo);
                else if (isCostumeCompose)
                    ContentsShopUIManager.CreateUI(Script.UI.ContentsShop.Data.E_ContentsShopTab.Costume, itemInfo);
                else if (isUpgrade || isUpgradeNext)
                    ContentsShopUIManager.CreateUI(Script.UI.ContentsShop.Data.E_ContentsShopTab.Upgrade, itemInfo);
            }
            else
            {
                for (int i = 0; i < eventList.Length; i++)
                {
                    // Pet and costume items accept either a Costume or a Pet event, while the tab
                    // follows the item, so a costume item with only a Pet event still opens the
                    // Costume tab there.
                    if (isPetEvolution || isPetGrowth || isCostumeCompose)
                    {
                        if (eventList[i].GetShopType == Script.UI.ContentsShop.Data.E_ContentsShopTab.Costume ||
                            eventList[i].GetShopType == Script.UI.ContentsShop.Data.E_ContentsShopTab.Pet)
                        {
                            goNPC(eventList[i], isCostumeCompose ? Script.UI.ContentsShop.Data.E_ContentsShopTab.Costume :  Script.UI.ContentsShop.Data.E_ContentsShopTab.Pet);
                            break;
                        }
                    }
                    else if (eventList[i].GetShopType == Script.UI.ContentsShop.Data.E_ContentsShopTab.Upgrade)
                    {
                        goNPC(eventList[i], Script.UI.ContentsShop.Data.E_ContentsShopTab.Upgrade);
                        break;
                    }
                }

                // The inventory UI is destroyed after the loop even when no event matched.
                UIManagerSingleton<InventoryUIManager>.DestroyUI();
            }
        }

        private void onClickedBtnApart()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
            itemInfo = null;
            var eventList = GameObject.FindObjectsOfType<ContentsShopEvent>();
            
            if (eventList == null || eventList.Length == 0 || UIManagerSingleton<WorldMapUIManager>.IsCreated == true)
            {
                ContentsShopUIManager.CreateUI(Script.UI.ContentsShop.Data.E_ContentsShopTab.Decompose, itemInfo);
            }
            else
            {
                for (int i = 0; i < eventList.Length; i++)
                {
                    // Decompose goes through the event whose shop type is Upgrade, with the
                    // Decompose tab passed to it.
                    if (eventList[i].GetShopType == Script.UI.ContentsShop.Data.E_ContentsShopTab.Upgrade)
                    {
                        goNPC(eventList[i], Script.UI.ContentsShop.Data.E_ContentsShopTab.Decompose);
                        break;
                    }
                }

                UIManagerSingleton<InventoryUIManager>.DestroyUI();
            }
        }

        private void onClickedBtnSell()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
            if (onSellItem != null)
                onSellItem(itemInfo);
        }

        public void ShowWindow(DCharItem itemInfo, FriendData fd, bool isShowStorage, bool isCenter)
        {
            // The collider is set before the null check, so it changes even when the call returns
            // early; it is enabled when centered or in storage mode.
            collider2D.enabled = isCenter ? true : isShowStorage;
            if (itemInfo == null)
                return;
            this.isShowStorage = isShowStorage;
            // Off center, the item view sits 297 units to the right; centered, it sits at the
            // origin.
            mItemInfoWindow.transform.localPosition = !isCenter ? new Vector3(297f, 0, 0) : Vector3.zero;
            this.itemInfo = itemInfo;
            this.fd = fd;
            ShowWindow(true);
        }

        private void updateWindow()
        {
            mItemInfoWindow.SetItem(itemInfo, fd);
            updateLocalizeButton();

            // Action buttons appear only while the inventory UI exists; anywhere else the panel is
            // view-only with all buttons hidden.
            if (UIManagerSingleton<InventoryUIManager>.IsCreated)
            {
                btnEquip.SetActive(true);
                btnSell.SetActive(isSell);
                // A sealed item keeps only equip, which acts as unseal, and sell, if it has a
                // price.
                if (isSeal)
                {
                    btnUpgrade.SetActive(false);
                    btnApart.SetActive(false);
                }
                else
                {
                    // Evolution is offered only for grades outside the A group, while growth is
                    // offered at any grade.
                    bool evolButtonVisible = isPetEvolution && ItemGradeUtil.GetGradeGroup(itemInfo.mItem.item_grade) != E_ItemGradeGroup.A_GROUP;
                    btnUpgrade.SetActive(isUpgrade || isUpgradeNext || isCostumeCompose || isPetGrowth || evolButtonVisible);
                    btnApart.SetActive(isDecompose);
                }

                bool isVisibleButton = btnEquip.gameObject.activeInHierarchy || btnSell.gameObject.activeInHierarchy
                                    || btnUpgrade.gameObject.activeInHierarchy || btnApart.gameObject.activeInHierarchy;
                // The bottom anchor at 96 leaves room for the button row; at 21 the background
                // shrinks when no button is visible.
                backgroundWidget.bottomAnchor.absolute = !isVisibleButton ? 21 : 96;
                return;
            }
            btnEquip.SetActive(false);
            btnUpgrade.SetActive(false);
            btnApart.SetActive(false);
            btnSell.SetActive(false);
            backgroundWidget.bottomAnchor.absolute = 21;
        }

        private void updateLocalizeButton()
        {
            if (isShowStorage)
            {
                btnEquip.LocalKey = E_LocalizeKey.A526;
            }
            else
            {
                // The equip label uses the same seal test as onClickedBtnEquip, so the text
                // matches what the click does.
                btnEquip.LocalKey = isSeal ? E_LocalizeKey.A1089 : E_LocalizeKey.A200;
            }

            // Label priority runs pet evolution, pet growth, costume position, next upgrade, then
            // the default A202.
            if(isPetEvolution)
            {
                btnUpgrade.LocalKey = E_LocalizeKey.A234;
            }
            else if(isPetGrowth)
            {
                btnUpgrade.LocalKey = E_LocalizeKey.A285;
            }
            else if(itemInfo != null && itemInfo.item_pos.IsCostumeGroup)
            {
                btnUpgrade.LocalKey = E_LocalizeKey.A275;
            }
            else if (isUpgradeNext)
            {
                btnUpgrade.LocalKey = E_LocalizeKey.A474;
            }
            else
            {
                btnUpgrade.LocalKey = E_LocalizeKey.A202;
            }
        }

        /// <summary>
        /// Moves the follow target to the shop event, hands the event the item and tab, and
        /// triggers the event right away only if the player is already in range.
        /// </summary>
        private void goNPC(ContentsShopEvent contentsShopEvent, Script.UI.ContentsShop.Data.E_ContentsShopTab shopType)
        {
            FollowObject followObj = GameObject.FindObjectOfType<FollowObject>();

            followObj.SetPosition(contentsShopEvent);

            contentsShopEvent.SetItemInfo(itemInfo);
            contentsShopEvent.SetShopType(shopType);

            // 거리 확인 후 상점 이벤트 실행.
            float range = 0.0f;
            // The range is filled in through the ref argument; it starts at zero before the call.
            followObj.AttackDistanceCalc(ref range, 0.0f);

            // Squared distances are compared to avoid a square root; with a range of 2, the event
            // fires at a squared distance of 4 or less.
            if ((followObj.CachedTransform.position - CharacterManager.Instance.PlayerTransform.position).sqrMagnitude <=
                 range * range)
            {
                if (contentsShopEvent.onTouched != null)
                    contentsShopEvent.onTouched();
            }
        }
    }
}
