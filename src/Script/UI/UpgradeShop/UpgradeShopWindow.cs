/*
 * Runs the upgrade panel of the workshop: it holds the item to upgrade, the chosen stone counts
 * and the current tab, and borrows the shop's shared material list, hooking its check and click
 * events so picks come back here. Every change of state ends in updateWindow, which recomputes the
 * button, cost, projected level and big success chance from that state alone. The upgrade button
 * sends the request through InventoryManager and sets isSending under a block window.
 * InventoryManager's onContentsShopServerReceive then calls ReceiveProtocol, which lifts the
 * block, shows the result and starts over with the resulting item.
 */
using System.Collections.Generic;
using UnityEngine;

using Script.Data.Enum;
using Script.Data.Item;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.ContentsResult;
using Script.UI.ContentsShop;
using Script.UI.ContentsShop.Data;
using Script.UI.UpgradeShop.Data;

namespace Script.UI.UpgradeShop
{
    /// <summary>
    /// Upgrade panel of the workshop. An item picked in the material list becomes the item to
    /// upgrade; then other equipment (item tab) or experience stones (stone tab) feed it, with
    /// luck stones raising the chance of a big success. An item at upgrade 10 of grade D to A
    /// moves up a grade instead.
    /// </summary>
    public class UpgradeShopWindow : WindowObject, IContentsShopWindow
    {
        /// <summary>
        /// Checked materials above this count are unchecked again by onCheckMaterialItem; at this
        /// count the list is locked by updateWindow.
        /// </summary>
        private const int MAX_MATERIAL_COUNT = 5;
        /// <summary>
        /// Upper bound for stoneCount in changeStoneCount, and the divisor in getGainExp that sets
        /// how much one stone gives.
        /// </summary>
        private const int MAX_STONE_COUNT = 20;
        /// <summary>
        /// Percentage points per luck stone; with the cap of 100 in getBigSuccessRate, five luck
        /// stones reach it alone (5 × 20 = 100).
        /// </summary>
        private const int LUCKY_VALUE = 20;
        /// <summary>
        /// Highest upgrade level; it bounds the projection loop and the experience cap in
        /// updateSuccessInfo.
        /// </summary>
        private const int MAX_UPGRADE = 10;

        /// <summary>
        /// Belongs to ContentsShopUIManager and is shared, so this panel only hooks into it and
        /// never owns it.
        /// </summary>
        private ContentsShopMaterialWindow materialWindow;

        private UIItem mainItem;
        private UILabel labelDescription;
        private UILabel labelStoneCount;
        private UILabel labelLuckyCount;
        private UIButtonHelper btnStoneMinus;
        private UIButtonHelper btnStonePlus;
        private UIButtonHelper btnLucky;
        private UICostButtonHelper btnUpgrade;
        private UISuccessInfo successInfo;
        private GameObject goStone;

        /// <summary>
        /// Starts on the item tab; onChangeTab switches it.
        /// </summary>
        private E_UpgradeShopTab tab = E_UpgradeShopTab.ItemUpgrade;
        /// <summary>
        /// Null means the panel is waiting for an item to upgrade to be picked.
        /// </summary>
        private DCharItem mainItemInfo;
        private int stoneCount;
        private int luckyStoneCount;
        /// <summary>
        /// True from sending an upgrade until a reply or failure arrives; blocks a second send and
        /// filters ReceiveProtocol.
        /// </summary>
        private bool isSending;

        public ContentsShopMaterialWindow MaterialWindow
        {
            get
            {
                // The lookup is tried again on each access while the cached value is still null.
                if (materialWindow == null)
                {
                    materialWindow = UIManagerSingleton<ContentsShopUIManager>.Instance.MaterialWindow;
                }

                return materialWindow;
            }
        }

        /// <summary>
        /// Widgets are looked up by their container keys; every one except btnUpgrade is
        /// null-checked, so the container must hold BtnUpgrade.
        /// </summary>
        protected override void init()
        {
            mainItem = GetUIContainer.Get<UIItem>("MainItem");
            labelDescription = GetUIContainer.Get<UILabel>("LabelDescription");
            labelStoneCount = GetUIContainer.Get<UILabel>("LabelStoneCount");
            labelLuckyCount = GetUIContainer.Get<UILabel>("LabelLuckyCount");
            btnStoneMinus = GetUIContainer.Get<UIButtonHelper>("BtnStoneMinus");
            btnStonePlus = GetUIContainer.Get<UIButtonHelper>("BtnStonePlus");
            btnLucky = GetUIContainer.Get<UIButtonHelper>("BtnLucky");
            btnUpgrade = GetUIContainer.Get<UICostButtonHelper>("BtnUpgrade");
            successInfo = GetUIContainer.Get<UISuccessInfo>("SuccessInfo");
            Transform stone = GetUIContainer.Get<Transform>("Stone");
            goStone = stone != null ? stone.gameObject : null;

            if (mainItem != null)
            {
                // Touching the shown item clears it and returns to choosing an item.
                UIEventListener.Get(mainItem.gameObject).onClick += (go) => onClickMainItem();
            }
            if (btnStoneMinus != null)
            {
                EventDelegate.Add(btnStoneMinus.onClick, () => changeStoneCount(-1));
            }
            if (btnStonePlus != null)
            {
                EventDelegate.Add(btnStonePlus.onClick, () => changeStoneCount(1));
            }
            if (btnLucky != null)
            {
                EventDelegate.Add(btnLucky.onClick, onClickLucky);
            }
            EventDelegate.Add(btnUpgrade.onClick, onClickUpgrade);

            InitMaterilWindowEvent();

            // Paired with the removal in destroy.
            NonCreateSingleton<InventoryManager>.Instance.onContentsShopServerReceive += ReceiveProtocol;
        }

        protected override void destroy()
        {
            // The inventory singleton is checked because it may already be gone when this window
            // is torn down.
            if (NonCreateSingleton<InventoryManager>.Instance != null)
            {
                NonCreateSingleton<InventoryManager>.Instance.onContentsShopServerReceive -= ReceiveProtocol;
            }
        }

        protected override void overrideShowWindow(bool show)
        {
        }

        protected override void onLocalize()
        {
            btnUpgrade.LocalKey = E_LocalizeKey.A202;
            if (btnLucky != null)
            {
                btnLucky.ButtonText = LocalUtil.ToText(E_LocalizeKey.A922);
            }
            // The description comes from localized keys, so the view is rebuilt whenever the
            // language changes.
            updateWindow();
        }

        #region called by the manager
        /// <summary>
        /// The shared material list answers to this panel again.
        /// </summary>
        public void InitMaterilWindowEvent()
        {
            // Called from init and again whenever this panel takes the shared list back from other
            // panels.
            MaterialWindow.SetCheckEvent(onCheckMaterialItem);
            MaterialWindow.SetOnClickEvent(onClickMaterialItem);
        }

        /// <summary>
        /// Starts over with the given item to upgrade; null or an item that cannot be upgraded
        /// starts with the choice of an item.
        /// </summary>
        public void SetMainItem(DCharItem charItem)
        {
            // Both ordinary upgrades and grade-ups are accepted; stone and luck counts reset so a
            // new item never inherits the old choices.
            mainItemInfo = (charItem != null && (charItem.IsUpgradable || charItem.IsUpgradeNext)) ? charItem : null;
            stoneCount = 0;
            luckyStoneCount = 0;

            if (successInfo != null)
            {
                successInfo.Reset();
                if (mainItemInfo != null)
                {
                    successInfo.SetData(mainItemInfo);
                }
            }

            // Passes true so the list's checks start over, unlike UpdateNewItem, which passes
            // false.
            updateList(true);
            updateWindow();
        }

        /// <summary>
        /// The inventory changed elsewhere: the lists are rebuilt, keeping what was picked.
        /// </summary>
        public void UpdateNewItem()
        {
            if (mainItemInfo != null)
            {
                // Re-read by position and number so the panel holds the inventory's current
                // object; a null result drops back to choosing an item.
                mainItemInfo = NonCreateSingleton<InventoryManager>.Instance.GetItem(mainItemInfo.item_pos, mainItemInfo.item_no);
            }
            // Counts are cut to what is still owned, e.g. 8 stones chosen with 5 left gives 5.
            stoneCount = Mathf.Min(stoneCount, getHaveCount(E_BasisItem.UPGRADE_EXP_STONE));
            luckyStoneCount = Mathf.Min(luckyStoneCount, getHaveCount(E_BasisItem.UPGRADE_LUCKY_STONE));

            updateList(false);
            updateWindow();
        }

        public void onChangeTab(E_UpgradeShopTab tab)
        {
            this.tab = tab;
            // A tab change clears the stone count but keeps the item and luck stones.
            stoneCount = 0;
            updateList(true);
            updateWindow();
        }

        public void UpdateLuckyStoneCount(int count)
        {
            // Asking for 7 with 3 owned gives 3; a negative count gives 0.
            luckyStoneCount = Mathf.Clamp(count, 0, getHaveCount(E_BasisItem.UPGRADE_LUCKY_STONE));
            updateWindow();
        }
        #endregion

        public void ReceiveProtocol(E_ServerReceiveType receiveType)
        {
            // The inventory event also carries replies to other requests, so only a reply to this
            // panel's own pending send while it is shown is handled.
            if (!IsShow || !isSending)
            {
                return;
            }

            switch (receiveType)
            {
                case E_ServerReceiveType.ItemUpgrade:
                case E_ServerReceiveType.ItemBigUpgrade:
                case E_ServerReceiveType.ItemUpgradeNext:
                    break;
                // None is the failure notice: the block is lifted and the item stays as it was.
                case E_ServerReceiveType.None:
                    // The request failed; the screen is freed and nothing changed.
                    isSending = false;
                    ContentsResultUIManager.ShowBlockWindow(false);
                    return;
                default:
                    return;
            }

            isSending = false;
            ContentsResultUIManager.ShowBlockWindow(false);

            // A grade-up makes a new item; an upgrade changes the item in place.
            DCharItem result = null;
            // The grade-up result comes from UpgradeShopUIManager.AddItem; if that is null, or for
            // an ordinary upgrade, the item is read again from the inventory.
            if (receiveType == E_ServerReceiveType.ItemUpgradeNext && UpgradeShopUIManager.IsCreated)
            {
                result = UpgradeShopUIManager.Instance.AddItem;
            }
            if (result == null && mainItemInfo != null)
            {
                result = NonCreateSingleton<InventoryManager>.Instance.GetItem(mainItemInfo.item_pos, mainItemInfo.item_no);
            }

            if (successInfo != null)
            {
                successInfo.PlayResult();
            }
            ContentsResultUIManager.ShowResultWindow(receiveType, result);

            // Restarting with the result keeps the upgraded item in place for another round; a
            // null result goes back to choosing an item.
            SetMainItem(result);
        }

        #region material list
        /// <summary>
        /// Without an item to upgrade, or on the stone tab, the list offers items to upgrade and
        /// a pick becomes the item; on the item tab the list offers the equipment to feed it.
        /// </summary>
        private bool isPickingMain
        {
            // A grade-up candidate also counts as picking, since a grade-up takes no materials.
            get { return mainItemInfo == null || tab == E_UpgradeShopTab.StoneUpgrade || mainItemInfo.IsUpgradeNext; }
        }

        private void updateList(bool initCheckList)
        {
            InventoryManager inventory = NonCreateSingleton<InventoryManager>.Instance;
            List<DCharItem> list;
            if (isPickingMain)
            {
                // Offers everything that can be upgraded or graded up.
                list = inventory.ItemList.FindAll(a => a.IsUpgradable || a.IsUpgradeNext);
            }
            else
            {
                // Materials exclude the item itself by item number and anything currently
                // equipped, and must have an upgrade-type item type.
                list = inventory.ItemList.FindAll(a => a.item_no != mainItemInfo.item_no && !a.item_pos.IsCurEquipped &&
                                                       a.mItem != null && a.mItem.item_type != null && a.mItem.item_type.IsUpgradeType);
            }
            // Sorted by item id so the order stays the same from one rebuild to the next.
            list.Sort((a, b) => a.item_id.CompareTo(b.item_id));

            MaterialWindow.SetDataList(list, isPickingMain, initCheckList);
            MaterialWindow.onChangeUIName(tab == E_UpgradeShopTab.StoneUpgrade ? E_LocalizeKey.A455 : E_LocalizeKey.A454);

            // The picked item is ticked again so it stays marked after the list is rebuilt.
            if (isPickingMain && mainItemInfo != null)
            {
                MaterialWindow.UpdateToggle(mainItemInfo, true);
            }
        }

        private void onCheckMaterialItem(DCharItem charItem, bool isCheck)
        {
            if (isPickingMain)
            {
                // Only another item checked is a pick: the list's refreshes (back from the shop, after an
                // upgrade) uncheck and check again the picked item's slot, which a touch never unchecks.
                if (isCheck && (mainItemInfo == null || charItem.item_no != mainItemInfo.item_no))
                {
                    SetMainItem(charItem);
                }
                return;
            }

            // Materials: no more than five.
            if (isCheck && MaterialWindow.GetCheckedItemList().Count > MAX_MATERIAL_COUNT)
            {
                MaterialWindow.UpdateToggle(charItem, false);
                LocalUtil.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A478, MAX_MATERIAL_COUNT));
            }

            updateWindow();
        }

        private void onClickMaterialItem(DCharItem charItem)
        {
            // A plain touch on a list entry only shows a notice; picking works through the check
            // event.
            LocalUtil.ShowNotice(E_LocalizeKey.A476);
        }

        private void onClickMainItem()
        {
            // Ignored with nothing to clear or while a request is pending, so the item cannot
            // change under a reply.
            if (mainItemInfo == null || isSending)
            {
                return;
            }

            _playEffect(E_SoundPath.BtnBack01);
            SetMainItem(null);
        }
        #endregion

        #region buttons
        private void changeStoneCount(int add)
        {
            _playEffect(E_SoundPath.BtnSelect01);
            // With 30 stones owned the cap is 20; with 4 owned it is 4; pressing minus at 0 stays
            // at 0.
            stoneCount = Mathf.Clamp(stoneCount + add, 0, Mathf.Min(MAX_STONE_COUNT, getHaveCount(E_BasisItem.UPGRADE_EXP_STONE)));
            updateWindow();
        }

        private void onClickLucky()
        {
            _playEffect(E_SoundPath.BtnSelect01);
            if (mainItemInfo == null || !UpgradeShopUIManager.IsCreated)
            {
                return;
            }

            // The luck window opens with the current luck count and big success chance.
            UpgradeShopUIManager.Instance.LuckyWindow.ShowWindow(luckyStoneCount, getBigSuccessRate());
        }

        private void onClickUpgrade()
        {
            _playEffect(E_SoundPath.BtnSelect01);

            if (mainItemInfo == null || isSending)
            {
                return;
            }

            if (!CustomUtils.CoinCheck(getCost(), E_CoinType.Gold, true))
            {
                return;
            }

            // On the stone tab and for grade-ups isPickingMain is true, so the material list sent
            // is empty.
            List<DCharItem> materials = (!isPickingMain) ? MaterialWindow.GetCheckedItemList() : new List<DCharItem>();
            if (!mainItemInfo.IsUpgradeNext)
            {
                // The same rules as canUpgrade in updateWindow: the item tab needs at least one
                // material, the stone tab at least one stone, and a grade-up needs neither.
                if (tab == E_UpgradeShopTab.ItemUpgrade && materials.Count == 0)
                {
                    return;
                }
                if (tab == E_UpgradeShopTab.StoneUpgrade && stoneCount == 0)
                {
                    return;
                }
            }

            // The result UI is created on demand so its block window can cover the screen before
            // isSending is set and the request goes out.
            if (!ContentsResultUIManager.IsCreated)
            {
                UIManagerSingleton<ContentsResultUIManager>.CreateUI();
            }
            ContentsResultUIManager.ShowBlockWindow(true);
            isSending = true;
            SoundManager.Instance.PlayEffect(E_SoundPath.S9);

            if (mainItemInfo.IsUpgradeNext)
            {
                NonCreateSingleton<InventoryManager>.Instance.SendItemUpgradeNext(mainItemInfo);
            }
            else
            {
                // Stones are sent only on the stone tab; stoneCount is at most 20 from
                // changeStoneCount.
                byte stones = (byte)(tab == E_UpgradeShopTab.StoneUpgrade ? stoneCount : 0);
                NonCreateSingleton<InventoryManager>.Instance.SendItemUpgrade(mainItemInfo, materials, stones, (byte)luckyStoneCount);
            }
        }
        #endregion

        #region view
        /// <summary>
        /// Rebuilds every widget from the current state, so callers only change state and then call
        /// this.
        /// </summary>
        private void updateWindow()
        {
            bool hasMain = mainItemInfo != null;
            bool isNext = hasMain && mainItemInfo.IsUpgradeNext;

            if (mainItem != null)
            {
                mainItem.SetActive(hasMain);
                if (hasMain)
                {
                    mainItem.SetData(mainItemInfo);
                }
            }

            // Stone controls appear only on the stone tab with an ordinary upgrade item.
            CustomUtils.SetActive(goStone, hasMain && !isNext && tab == E_UpgradeShopTab.StoneUpgrade);
            UICustomUtils.SetText(labelStoneCount, stoneCount.ToString());
            UICustomUtils.SetText(labelLuckyCount, luckyStoneCount.ToString());
            if (btnLucky != null)
            {
                btnLucky.isEnabled = hasMain && !isNext;
            }

            string description;
            if (!hasMain)
            {
                description = LocalUtil.ToText(E_LocalizeKey.A454);
            }
            else if (isNext)
            {
                description = LocalUtil.ToText(E_LocalizeKey.A474);
            }
            else
            {
                description = tab == E_UpgradeShopTab.StoneUpgrade ? LocalUtil.ToText(E_LocalizeKey.A455) : LocalUtil.ToText(E_LocalizeKey.A478, MAX_MATERIAL_COUNT);
            }
            UICustomUtils.SetText(labelDescription, description);

            // Must match the checks in onClickUpgrade, or the enabled button would send nothing.
            bool canUpgrade = hasMain && (isNext ||
                (tab == E_UpgradeShopTab.ItemUpgrade && !isPickingMain && MaterialWindow.GetCheckedItemList().Count > 0) ||
                (tab == E_UpgradeShopTab.StoneUpgrade && stoneCount > 0));
            btnUpgrade.isEnabled = canUpgrade;
            btnUpgrade.Cost = getCost();

            // Locked at five checked materials so no further entry can be ticked.
            if (!isPickingMain)
            {
                MaterialWindow.SetSelectLock(MaterialWindow.GetCheckedItemList().Count >= MAX_MATERIAL_COUNT);
            }

            updateSuccessInfo();
        }

        /// <summary>
        /// The experience the picks give, and the level and experience the item would reach; the
        /// experience of a level rises with the item's grade and level. An item at upgrade 10 shows
        /// its level and value as they are.
        /// </summary>
        private void updateSuccessInfo()
        {
            if (successInfo == null || mainItemInfo == null)
            {
                return;
            }

            int needExp = getNeedExpPoint(mainItemInfo);
            int gain = getGainExp(needExp);

            int level = mainItemInfo.upgrade;
            // Capped at the experience left to level 10; e.g. needExp 100, upgrade 3, current 40,
            // gain 250: cap 700, exp 290, the loop gives level 4 with 190, then level 5 with 90.
            int exp = Mathf.Min(mainItemInfo.item_exppoint + gain, needExp * (MAX_UPGRADE - level));
            while (level < MAX_UPGRADE && needExp > 0 && exp >= needExp)
            {
                exp -= needExp;
                level++;
            }

            successInfo.SetMaxValue(MAX_UPGRADE);
            // needExp is 0 when the item's level is 0 or the grade factor is 0; the progress bar
            // is then left as Reset set it.
            if (needExp > 0)
            {
                successInfo.SetProgress(mainItemInfo.upgrade, mainItemInfo.item_exppoint, needExp, level, exp, needExp);
            }
            successInfo.SetBigSuccessRate(getBigSuccessRate());
        }

        private int getGainExp(int needExp)
        {
            if (tab == E_UpgradeShopTab.StoneUpgrade)
            {
                // Twenty stones fill an item from nothing to upgrade 10.
                return Mathf.CeilToInt(needExp * MAX_UPGRADE / (float)MAX_STONE_COUNT) * stoneCount;
            }

            int gain = 0;
            if (!isPickingMain)
            {
                List<DCharItem> materials = MaterialWindow.GetCheckedItemList();
                for (int i = 0; i < materials.Count; i++)
                {
                    gain += getStuffExpPoint(materials[i]);
                }
            }
            return gain;
        }

        /// <summary>
        /// Materials of the same kind add 5 to the big success chance, of the same job 2; each
        /// luck stone adds 20; the chance stops at 100.
        /// </summary>
        private int getBigSuccessRate()
        {
            // Two luck stones, three materials of the same type and one of the same job give 40 +
            // 15 + 2 = 57.
            int rate = luckyStoneCount * LUCKY_VALUE;
            if (mainItemInfo != null && !isPickingMain)
            {
                List<DCharItem> materials = MaterialWindow.GetCheckedItemList();
                for (int i = 0; i < materials.Count; i++)
                {
                    // Type is checked first, so a material of the same type gets 5 even when its
                    // job also matches.
                    if (materials[i].mItem.item_type == mainItemInfo.mItem.item_type)
                    {
                        rate += 5;
                    }
                    else if (ItemJobUtil.IsCompare(mainItemInfo.mItem.item_job, materials[i].mItem.item_job))
                    {
                        rate += 2;
                    }
                }
            }
            return Mathf.Min(rate, 100);
        }

        /// <summary>
        /// Grade-up costs twenty times the gold of one material; stones cost their set price each;
        /// each material costs (level + 10) times the grade's gold factor.
        /// </summary>
        private int getCost()
        {
            if (mainItemInfo == null)
            {
                return 0;
            }

            int gradeGroup = (int)ItemGradeUtil.GetGradeGroup(mainItemInfo.mItem.item_grade);
            // E.g. item level 30 with a grade factor of 4 gives 40 × 4 = 160 gold per material, so
            // three materials cost 480.
            int goldPerMaterial = (mainItemInfo.mItem.level + 10) * BasisType.ITEM_GRADEGROUP_GOLD_FACTOR.GetInt(gradeGroup);

            if (mainItemInfo.IsUpgradeNext)
            {
                return goldPerMaterial * LUCKY_VALUE;
            }
            if (tab == E_UpgradeShopTab.StoneUpgrade)
            {
                return BasisType.ITEM_UPGRADE_EXP_STONE_GOLD.GetInt(-1) * stoneCount;
            }
            // While the list is used for choosing an item on the item tab, nothing is priced.
            return isPickingMain ? 0 : goldPerMaterial * MaterialWindow.GetCheckedItemList().Count;
        }

        private static int getNeedExpPoint(DCharItem itemInfo)
        {
            int gradeGroup = (int)ItemGradeUtil.GetGradeGroup(itemInfo.mItem.item_grade);
            // An item of level 12 needs the grade factor times ceil(2.4) = 3 per upgrade level.
            return BasisType.ITEM_UPGRADE_GRADE_FACTOR.GetInt(gradeGroup) * Mathf.CeilToInt(itemInfo.mItem.level / 5f);
        }

        /// <summary>
        /// A material gives the grade's material factor times ceil(level / 5), once more for each
        /// upgrade it carries.
        /// </summary>
        private static int getStuffExpPoint(DCharItem itemInfo)
        {
            if (itemInfo == null || itemInfo.mItem == null)
            {
                return 0;
            }

            int gradeGroup = (int)ItemGradeUtil.GetGradeGroup(itemInfo.mItem.item_grade);
            int basic = BasisType.ITEM_UPGRADE_STUFF_FACTOR.GetInt(gradeGroup) * Mathf.CeilToInt(itemInfo.mItem.level / 5f);
            // A material at upgrade 2 gives three times its basic value.
            return basic * (1 + itemInfo.upgrade);
        }

        private static int getHaveCount(E_BasisItem basisItem)
        {
            // The owned count is the stack size of that basis item in the inventory, or 0 when
            // none is held.
            DCharItem item = NonCreateSingleton<InventoryManager>.Instance.GetItem(ItemPos.INVEN, BasisType.GetItemID(basisItem));
            return item != null ? item.size : 0;
        }
        #endregion
    }
}
