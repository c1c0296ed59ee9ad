/*
 * Runs the gold-shop upgrade panel, which holds a main item, material items in UIUpgrader, upgrade
 * stones in subSlot and assist items. SetMainData, SetDataList and SetSubData each end in
 * UpdateWindow. UpdateWindow recomputes the experience gained and the big-success rate, trims
 * surplus stones and assist items, drives the progress display, switches between upgrade and
 * grade-up controls, and prices both buttons. Button clicks start animations and send requests to
 * InventoryManager. ReceiveProtocol then chains the main slot's animation end, the materials
 * tweening back, the result animation and the result window.
 */
using Script.Data.Enum;
using Script.Data.Item;
using Script.GameSystem.Manager;
using Script.UI.Common;
using System.Collections.Generic;
using UnityEngine;

namespace Script.UI.GoldShop
{
    public class UpgradeWindow : GoldShopWindow
    {
        public override E_GoldShopType ShopType
        {
            get
            {
                return E_GoldShopType.Upgrade;
            }
        }

        /// <summary>
        /// Acts only when the value changes. It sends onUpdateWindow the value 3 cast to
        /// E_DetailType when grade-up is on, and the current _type otherwise.
        /// </summary>
        private bool pIsUpgradeNext
        {
            set
            {
                if (this.isUpgradeNext == value)
                {
                    return;
                }
                this.isUpgradeNext = value;
                CustomUtils.Execute(this.onUpdateWindow, (E_DetailType)(this.isUpgradeNext == true ? 3 : (int)this._type), false);
            }
        }

        //상단 탭 버튼
        private UIToggleHelper toggleItem;
        private UIToggleHelper toggleStone;

        /// <summary>
        /// The item being upgraded; _getMainItem reads it.
        /// </summary>
        private UIMainSelector mainSlot;
        private UISubSelector subSlot;
        private GameObject goUpgrade;
        /// <summary>
        /// Material items whose experience adds up in UpdateWindow and which are sent with the
        /// upgrade request.
        /// </summary>
        private UIUpgrader materialItemsSlot;
        private UICostButtonHelper btnUpgrade;

        private UIGradeUpInfo gradeUpInfo;
        private UISuccessInfo successInfo;

        private UIAssistItemInfo assistItemInfo;

        /// <summary>
        /// Each child is looked up by name in the UI container, so the names must match the
        /// window's hierarchy.
        /// </summary>
        protected override void init()
        {
            this.toggleItem = this.GetUIContainer.Get<UIToggleHelper>("toggleItem");
            this.toggleStone = this.GetUIContainer.Get<UIToggleHelper>("toggleStone");
            this.mainSlot = this.GetUIContainer.Get<UIMainSelector>("mainSlot");
            this.subSlot = this.GetUIContainer.Get<UISubSelector>("subSlot");
            this.goUpgrade = this.GetUIContainer.Get<Transform>("tf_Upgrade").gameObject;
            this.materialItemsSlot = this.GetUIContainer.Get<UIUpgrader>("materialItemsSlot");
            this.btnUpgrade = this.GetUIContainer.Get<UICostButtonHelper>("btnUpgrade");
            this.gradeUpInfo = this.GetUIContainer.Get<UIGradeUpInfo>("gradeUpInfo");
            this.successInfo = this.GetUIContainer.Get<UISuccessInfo>("successInfo");
            this.assistItemInfo = this.GetUIContainer.Get<UIAssistItemInfo>("assistItemInfo");

            EventDelegate.Add(this.toggleItem.onChange, () => { this._changeMode(E_DetailType.Upgrade); });
            EventDelegate.Add(this.toggleStone.onChange, () => { this._changeMode(E_DetailType.UpgradeByStone); });

            this.mainSlot.onClickedSelector = this._onClickedSelector;
            this.subSlot.onClickedSelector = this._onClickedSelector;
            EventDelegate.Add(this.btnUpgrade.onClick, this.onClickedBtnUpgrade);
            this.gradeUpInfo.onClickBtn = this.onClickedBtnGradeUp;

            // Passes the same ASSIST_VALUE that UpdateWindow adds to the big-success rate for each
            // assist item.
            this.assistItemInfo.Init(E_BasisItem.UPGRADE_LUCKY_STONE, 5, ASSIST_VALUE, E_LocalizeKey.A481);

            // Sets the field directly, bypassing pIsUpgradeNext, so showing the window sends no
            // onUpdateWindow notice.
            this._onShowInit = () =>
            {
                this.isUpgradeNext = false;
                this.toggleItem.instantTweenValue = true;
            };

            this._getMainItem = () =>
            {
                return this.mainSlot.mItemInfo;
            };
        }

        protected override void destroy()
        {
        }

        protected override void overrideShowWindow(bool show)
        {
            this._Init(show);
        }
        #region localize

        protected override void onLocalize()
        {
            this.toggleItem.LocalKey = E_LocalizeKey.A454;
            this.toggleStone.LocalKey = E_LocalizeKey.A455;
            this.btnUpgrade.LocalKey = E_LocalizeKey.A202;
            this.gradeUpInfo.LocalKey = E_LocalizeKey.A474;
        }

        #endregion

        #region on clicked event
        /// <summary>
        /// Order: click sound, return if there is no InventoryManager, gold check, check that the
        /// current mode has something selected, mode-specific animation, then _sendProtocol and the
        /// request.
        /// </summary>
        private void onClickedBtnUpgrade()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);

            if (NonCreateSingleton<InventoryManager>.Instance == null)
            {
                return;
            }

            if (!CustomUtils.CoinCheck(this.btnUpgrade.Cost, E_CoinType.Gold, true))
            {
                return;
            }

            byte useSubCount = (byte)this.subSlot.mSize;
            byte useAssistCount = (byte)this.assistItemInfo.mSize;


            // A missing selection only logs and returns; no animation plays and no request is
            // sent.
            if (this._type == E_DetailType.Upgrade && this.materialItemsSlot.mItemInfoList.Count == 0)
            {
                Constants.LogError("재료가 선택되지 않음");
                return;
            }
            else if (this._type == E_DetailType.UpgradeByStone && useSubCount == 0)
            {
                Constants.LogError("강화석이 선택되지 않음");
                return;
            }

            if (this._type == E_DetailType.Upgrade)
            {
                // Upgrade mode adds the materials' tween time to the main slot's select time;
                // stone mode resets it.
                this.mainSlot.AddSelectTime(this.materialItemsSlot.DelayTime);
                this.materialItemsSlot.PlayAni();
            }
            else if (this._type == E_DetailType.UpgradeByStone)
            {
                this.mainSlot.ResetSelectTime();
                this.subSlot.PlayAni();
            }

            SoundManager.Instance.PlayEffect(E_SoundPath.S9);
            this.mainSlot.PlayAni();

            this._sendProtocol();
            // Sends the main item, UIUpgrader's own material list, and the stone and assist counts
            // as they stand after UpdateWindow's trimming.
            NonCreateSingleton<InventoryManager>.Instance.SendItemUpgrade(this._getMainItem(), this.materialItemsSlot.mItemInfoList, useSubCount, useAssistCount);
        }

        /// <summary>
        /// Grade-up path; its cost comes from gradeUpInfo.Cost, which UpdateWindow sets to the
        /// grade-up price whenever isUpgradeNext is true.
        /// </summary>
        private void onClickedBtnGradeUp()
        {
            if (NonCreateSingleton<InventoryManager>.Instance == null)
            {
                return;
            }

            if (!CustomUtils.CoinCheck(this.gradeUpInfo.Cost, E_CoinType.Gold, true))
            {
                return;
            }

            this._sendProtocol();
            this.mainSlot.ResetSelectTime();
            this.mainSlot.PlayAni();
            SoundManager.Instance.PlayEffect(E_SoundPath.S24);

            NonCreateSingleton<InventoryManager>.Instance.SendItemUpgradeNext(this._getMainItem());
        }
        #endregion

        #region command

        /// <summary>
        /// The main slot and success display are kept unless isIncludeMain is true; SetMainData
        /// uses false because it replaces the main item itself.
        /// </summary>
        public override void Reset(bool isIncludeMain)
        {
            if (isIncludeMain)
            {
                this.mainSlot.Reset();
                this.successInfo.Reset();
            }

            this.subSlot.Reset();
            this.materialItemsSlot.Reset();
            this.assistItemInfo.Reset();
        }

        /// <summary>
        /// Models upgrades as 10 levels of needExpPoint each. Example: need 100, upgrade 3,
        /// item_exppoint 40 gives totalExp 340, maxExpPoint 1000 and upgradeExp 660 still to gain.
        /// </summary>
        public override void UpdateWindow()
        {
            DCharItem itemInfo = this._getMainItem();

            bool isDataCheck = false;
            bool isUpgradeNext = false;

            if (itemInfo == null)
            {
                this.gradeUpInfo.Reset();
            }
            else
            {
                // Only materials or stones enable the button; assist items alone do not.
                isDataCheck = this.materialItemsSlot.IsDataCheck ||
                              this.subSlot.mSize > 0;
                isUpgradeNext = itemInfo.IsUpgradeNext;

                if (isUpgradeNext)
                {
                    this.gradeUpInfo.SetGrade(itemInfo.mItem.item_grade, itemInfo.UpgradeNextGrade);
                }
                else
                {
                    this.gradeUpInfo.Reset();
                }

                int upgrade = itemInfo.upgrade;
                int curExp = itemInfo.item_exppoint;

                int needExpPoint = this.getNeedExpPoint(itemInfo.mItem);
                int totalExp = needExpPoint * upgrade + itemInfo.item_exppoint;
                int maxExpPoint = needExpPoint * 10;
                int upgradeExp = maxExpPoint - totalExp;
                int totalSuccessValue = 0;
                int bigSuccessValue = 0;
                // Each material adds its experience value; for big success it adds 5 when its
                // item_type matches the main item's, and otherwise 2 when the jobs compare.
                for (int i = 0; i < this.materialItemsSlot.mItemInfoList.Count; i++)
                {
                    totalSuccessValue += this.getStuffExpPoint(this.materialItemsSlot.mItemInfoList[i]);

                    if (itemInfo.mItem.item_type == this.materialItemsSlot.mItemInfoList[i].mItem.item_type)
                    {
                        bigSuccessValue += 5;
                    }
                    else if (ItemJobUtil.IsCompare(itemInfo.mItem.item_job, this.materialItemsSlot.mItemInfoList[i].mItem.item_job))
                    {
                        bigSuccessValue += 2;
                    }
                }

                // Tells listeners whether the materials alone already cover the remaining
                // experience.
                CustomUtils.Execute(this.onSubItemLock, totalSuccessValue >= upgradeExp);

                int useSubCount = -1;
                // Each stone adds ceil(maxExpPoint/20). Example: max 1000 gives 50 per stone; with
                // 600 from materials, 660 remaining and 5 stones, two stones reach 700 and the
                // third sets useSubCount to 2. A value of -1 means every stone is needed.
                for (int i = 0; i < this.subSlot.mSize; i++)
                {
                    if (totalSuccessValue < upgradeExp)
                    {
                        totalSuccessValue += Mathf.CeilToInt(maxExpPoint / 20f);
                    }
                    else
                    {
                        useSubCount = i;
                        break;
                    }
                }

                int useAssistCount = -1;
                // Each assist adds 20 until 100 is reached. Example: a start of 10 with 6 assists
                // goes 30, 50, 70, 90, 110, and the sixth sets useAssistCount to 5.
                for (int i = 0; i < this.assistItemInfo.mSize; i++)
                {
                    if (bigSuccessValue < 100)
                    {
                        bigSuccessValue += ASSIST_VALUE;
                    }
                    else
                    {
                        useAssistCount = i;
                        break;
                    }
                }

                if (totalSuccessValue > upgradeExp)
                {
                    totalSuccessValue = upgradeExp;
                }

                if (bigSuccessValue > 100)
                {
                    bigSuccessValue = 100;
                }

                // Cuts the stone and assist counts to the amounts needed; these call SetData on
                // the slots directly, so UpdateWindow does not run again.
                this.checkSubItem(useSubCount);
                this.checkAssist(useAssistCount);

                // Replays the gain as level-ups, capped at 10. Example: 40 plus 660 gives 700,
                // which with need 100 lifts upgrade 3 to 10 with 0 left over.
                int curUpgrade = upgrade;
                int curItemExpPoint = curExp + totalSuccessValue;
                while (curUpgrade < 10)
                {
                    if (curItemExpPoint < needExpPoint)
                    {
                        break;
                    }

                    curItemExpPoint -= needExpPoint;
                    curUpgrade++;
                }

                this.successInfo.SetMaxValue(10);
                // Shows the progress from the current level and experience to the predicted level
                // and leftover experience, using the same per-level need for both.
                this.successInfo.SetProgress(upgrade, curExp, needExpPoint, curUpgrade, curItemExpPoint, needExpPoint);
                this.successInfo.SetBigSuccessRate(bigSuccessValue);
            }

            // Upgrade controls are hidden while grade-up is available.
            CustomUtils.SetActive(this.goUpgrade, !isUpgradeNext);
            this.btnUpgrade.isEnabled = isDataCheck;
            this.subSlot.SelectorShow(isDataCheck);
            this.mainSlot.SelectorShow(isDataCheck);
            // Must run before getUpgradeCost, which reads the isUpgradeNext field to choose the
            // grade-up price.
            this.pIsUpgradeNext = isUpgradeNext;

            int cost = this.getUpgradeCost();
            this.gradeUpInfo.Cost = cost;
            this.btnUpgrade.Cost = cost;
        }

        public override void SetMainData(DCharItem itemInfo)
        {
            this.Reset(false);
            this.mainSlot.SetData(itemInfo);
            this.successInfo.SetData(itemInfo);

            this.UpdateWindow();
        }

        public override void SetDataList(E_MaterialListType listType, List<DCharItem> itemInfoList)
        {
            // The material list is replaced wholesale; listType is not used here.
            this.materialItemsSlot.mItemInfoList = itemInfoList;
            this.UpdateWindow();
        }

        /// <summary>
        /// Sub sets the stones and Assist sets the assist item; any other type only refreshes the
        /// window.
        /// </summary>
        public override void SetSubData(E_MaterialListType listType, DCharItem itemInfo, int size)
        {
            switch (listType)
            {
                case E_MaterialListType.Sub:
                    this.subSlot.SetData(itemInfo, size);
                    break;
                case E_MaterialListType.Assist:
                    this.assistItemInfo.SetData(itemInfo, size);
                    break;
                default:
                    break;
            }

            this.UpdateWindow();
        }

        /// <summary>
        /// Ignored while the window is hidden. The main slot's animation-end callback captures
        /// receiveType for the rest of the chain. Only ItemUpgradeNext also sends a move for
        /// _resultItem, and only when the main item is currently equipped.
        /// </summary>
        public override void ReceiveProtocol(E_ServerReceiveType receiveType)
        {
            if (!this.IsShow)
            {
                return;
            }

            this.mainSlot.onEndAnimation = () => this.onEndAnimation(receiveType);
            this.mainSlot.OnServerReceive();

            switch (receiveType)
            {
                case E_ServerReceiveType.ItemUpgradeNext:
                    {
                        bool isEquip = this.mainSlot.mItemInfo == null ? false : this.mainSlot.mItemInfo.item_pos.IsCurEquipped;
                        if (isEquip && NonCreateSingleton<InventoryManager>.Instance != null)
                        {
                            NonCreateSingleton<InventoryManager>.Instance.SendItemMove(this._resultItem, false, 0);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Materials tween back, then the result animation plays, and the result window opens when
        /// it ends.
        /// </summary>
        private void onEndAnimation(E_ServerReceiveType receiveType)
        {
            this.materialItemsSlot.StopAni();
            this.successInfo.onEndResultAni = () => this._showResultWindow(receiveType);
            this.successInfo.PlayResult();
        }

        #endregion

        #region private function

        private bool isUpgradeNext = false;

        private const int ASSIST_VALUE = 20;

        /// <summary>
        /// A negative count means the stones need no trimming. Otherwise the stone count becomes
        /// useSubCount and a notice names the stone.
        /// </summary>
        private void checkSubItem(int useSubCount)
        {
            if (useSubCount < 0)
            {
                return;
            }

            if (this.subSlot.mItemInfo == null)
            {
                Constants.LogError("Error : Sub ItemInfo가 없습니다");
                return;
            }

            this.subSlot.SetData(this.subSlot.mItemInfo, useSubCount);
            LocalUtil.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A480, this.subSlot.mItemInfo.mItem.Name));
        }

        private void checkAssist(int useAssistCount)
        {
            if (useAssistCount < 0)
            {
                return;
            }

            if (this.assistItemInfo.mItemInfo == null)
            {
                Constants.LogError("Error : Assist ItemInfo가 없습니다");
                return;
            }

            this.assistItemInfo.SetData(this.assistItemInfo.mItemInfo, useAssistCount);
            LocalUtil.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A480, this.assistItemInfo.AssistItemName));
        }

        /// <summary>
        /// Example: level 12 gives ceil(12/5) = 3, so the need is 3 times the grade group's factor.
        /// </summary>
        private int getNeedExpPoint(Script.Data.Item.Item item)
        {
            int gradeGroup = (int)ItemGradeUtil.GetGradeGroup(item.item_grade);

            return BasisType.ITEM_UPGRADE_GRADE_FACTOR.GetInt(gradeGroup) * Mathf.CeilToInt(item.level / 5f);
        }

        /// <summary>
        /// Null items are worth 0. Each material is worth base × (1 + upgrade); for example, base
        /// 30 at upgrade 2 gives 90, and the upgrade-0 branch gives the same result as this
        /// formula.
        /// </summary>
        private int getStuffExpPoint(DCharItem itemInfo)
        {
            if (itemInfo == null)
            {
                return 0;
            }

            Script.Data.Item.Item item = itemInfo.mItem;
            if (item == null)
            {
                return 0;
            }

            int gradeGroup = (int)ItemGradeUtil.GetGradeGroup(item.item_grade);
            int basicSuccessValue = BasisType.ITEM_UPGRADE_STUFF_FACTOR.GetInt(gradeGroup) * Mathf.CeilToInt(item.level / 5f);
            if (itemInfo.upgrade == 0)
            {
                return basicSuccessValue;
            }

            return basicSuccessValue + (basicSuccessValue * itemInfo.upgrade);
        }

        /// <summary>
        /// Priced in priority order: grade-up, then stones, then materials, so when stones and
        /// materials are both chosen only the stones are priced. Example materials cost: level 20,
        /// factor 3 and 4 materials give (20+10)×3×4 = 360.
        /// </summary>
        private int getUpgradeCost()
        {
            DCharItem mainItem = this._getMainItem();

            if (mainItem == null)
            {
                return 0;
            }

            if (this.isUpgradeNext)
            {
                int gradeGroup = (int)ItemGradeUtil.GetGradeGroup(mainItem.mItem.item_grade);
                int gradeGoldFactor = BasisType.ITEM_GRADEGROUP_GOLD_FACTOR.GetInt(gradeGroup);
                // Grade-up cost is the per-material formula multiplied by ASSIST_VALUE instead of
                // by a count.
                return (mainItem.mItem.level + 10) * gradeGoldFactor * ASSIST_VALUE;
            }

            if (this.subSlot.mSize > 0)
            {
                return BasisType.ITEM_UPGRADE_EXP_STONE_GOLD.GetInt(-1) * this.subSlot.mSize;
            }

            if (this.materialItemsSlot.mItemInfoList.Count > 0)
            {
                int gradeGroup = (int)ItemGradeUtil.GetGradeGroup(mainItem.mItem.item_grade);
                int gradeGoldFactor = BasisType.ITEM_GRADEGROUP_GOLD_FACTOR.GetInt(gradeGroup);
                int gold = (mainItem.mItem.level + 10) * gradeGoldFactor;

                return gold * this.materialItemsSlot.mItemInfoList.Count;
            }

            return 0;
        }

        #endregion
    }
}
