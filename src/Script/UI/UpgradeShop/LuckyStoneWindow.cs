/*
 * Lets the player choose how many lucky stones to add to an upgrade. The choice is limited by the
 * stones held in the inventory, by a fixed cap, and by a success rate that has reached 100.
 * ShowWindow takes the starting count and rate, and opening the window reads the held count and
 * then refreshes the buttons. The plus and minus buttons move the count and the rate together by a
 * fixed step. OK closes the window and passes the chosen count to onUpdateLuckyStoneCount, while
 * Close and Cancel only close it.
 */
using Script.UI.Common;
using Script.UI.Base;
using Script.Data.Enum;
using Script.GameSystem.Manager;

using UnityEngine;

namespace Script.UI.UpgradeShop
{
    public class LuckyStoneWindow : WindowObject
    {
        //================================================================
        //	변수
        //================================================================

        private const int LUCKY_VALUE = 20;
        /// <summary>
        /// At most 5 stones can be selected, and each one moves the tracked rate by LUCKY_VALUE
        /// (20) points; both numbers are also shown in the sub-description text.
        /// </summary>
        private const int LUCKY_MAX_COUNT = 5;

        private UIButtonHelper btnClose;
        private UIButtonHelper btnCancel;
        private UIButtonHelper btnOK;
        private UIButtonHelper btnMinus;
        private UIButtonHelper btnPlus;

        private UILabel labelDescription;
        private UILabel labelDescriptionSub;
        private UILabel labelHave;
        private UILabel labelCount;

        /// <summary>
        /// Read from the inventory each time the window opens, in InitLuckyStoneCount.
        /// </summary>
        private int haveLuckyStoneCount = 0;
        private int inputLuckyStoneCount = 0;
        /// <summary>
        /// A local copy of the rate passed to ShowWindow; it is only used to disable the plus
        /// button once it reaches 100 and is never passed back out.
        /// </summary>
        private int bicSuccessRate = 0;

        /// <summary>
        /// UpgradeShopUIManager subscribes UpgradeWindow.UpdateLuckyStoneCount here; onClickOK
        /// invokes it with the final count.
        /// </summary>
        public System.Action<int> onUpdateLuckyStoneCount;

        //================================================================
        //	생성자
        //================================================================

        public LuckyStoneWindow()
        {
        }

        //================================================================
        //	메서드
        //================================================================

        protected override void init()
        {
            // Widgets are looked up by their child names in the UI container, so these names must
            // match the prefab.
            this.btnClose = GetUIContainer.Get<UIButtonHelper>("BtnClose");
            this.btnCancel = GetUIContainer.Get<UIButtonHelper>("BtnCancel");
            this.btnOK = GetUIContainer.Get<UIButtonHelper>("BtnOK");
            this.btnMinus = GetUIContainer.Get<UIButtonHelper>("BtnMinus");
            this.btnPlus = GetUIContainer.Get<UIButtonHelper>("BtnPlus");

            this.labelDescription = GetUIContainer.Get<UILabel>("LabelDescription");
            this.labelDescriptionSub = GetUIContainer.Get<UILabel>("LabelDescriptionSub");
            this.labelHave = GetUIContainer.Get<UILabel>("LabelHave");
            this.labelCount = GetUIContainer.Get<UILabel>("LabelCount");

            // 이벤트 설정
            EventDelegate.Add(this.btnClose.onClick, onClickClose);
            EventDelegate.Add(this.btnCancel.onClick, onClickCancel);
            EventDelegate.Add(this.btnOK.onClick, onClickOK);
            EventDelegate.Add(this.btnMinus.onClick, onClickMinus);
            EventDelegate.Add(this.btnPlus.onClick, onClickPlus);
        }

        protected override void destroy()
        {
            
        }
        
        /// <summary>
        /// Both values are stored before ShowWindow(true), because overrideShowWindow refreshes the
        /// buttons from them.
        /// </summary>
        public void ShowWindow(int luckyStoneCount, int bicSuccessRate)
        {
            this.inputLuckyStoneCount = luckyStoneCount;
            this.bicSuccessRate = bicSuccessRate;

            ShowWindow(true);
        }

        protected override void overrideShowWindow(bool show)
        {
            if (show)
            {
                // InitLuckyStoneCount must run before UpdateWindow, because the plus limit
                // compares against haveLuckyStoneCount.
                InitLuckyStoneCount();
                UpdateWindow();
            }
        }

        protected override void onLocalize()
        {
            this.labelDescription.text = LocalUtil.ToText(E_LocalizeKey.A477, LocalUtil.ToText( E_LocalizeKey.A922));
            this.labelDescriptionSub.text = LocalUtil.ToText(E_LocalizeKey.A936, LUCKY_MAX_COUNT, LUCKY_VALUE);
            this.btnCancel.ButtonText = LocalUtil.ToText( E_LocalizeKey.A95);
            this.btnOK.ButtonText = LocalUtil.ToText( E_LocalizeKey.A94);
        }

        private void UpdateWindow()
        {
            this.labelCount.text = this.inputLuckyStoneCount.ToString();
            this.btnMinus.isEnabled = this.inputLuckyStoneCount > 0;
            
            // Plus stops at the cap or at the held count. For example, holding 3 stones with 3
            // selected sets isOver; holding none sets isOver even at 0.
            bool isOver = this.inputLuckyStoneCount >= LUCKY_MAX_COUNT || this.inputLuckyStoneCount >= this.haveLuckyStoneCount;
            bool isSuccessMax = 100 <= this.bicSuccessRate;

            this.btnPlus.isEnabled = !(isOver || isSuccessMax);
        }

        private void InitLuckyStoneCount()
        {
            int itemCode = BasisType.GetItemID( E_BasisItem.UPGRADE_LUCKY_STONE);
            DCharItem luckyStone = InventoryManager.Instance.ItemList.Find(item => { return itemCode == item.item_id; });
            // When the inventory has no lucky stone entry, the held count is 0, so the plus button
            // stays disabled.
            haveLuckyStoneCount = luckyStone == null ? 0 : luckyStone.size;
            this.labelHave.text = LocalUtil.ToText( E_LocalizeKey.A479, LocalUtil.ToText( E_LocalizeKey.A922), haveLuckyStoneCount);
        }

        #region 버튼 이벤트 함수

        /// <summary>
        /// 닫기 버튼 클릭
        /// </summary>
        private void onClickClose()
        {
            _playEffect(E_SoundPath.BtnBack01);
            ShowWindow(false);
        }

        /// <summary>
        /// 취소 버튼 클릭
        /// </summary>
        private void onClickCancel()
        {
            _playEffect(E_SoundPath.BtnSelect01);
            ShowWindow(false);
        }

        /// <summary>
        /// 확인 버튼 클릭
        /// </summary>
        private void onClickOK()
        {
            _playEffect(E_SoundPath.BtnSelect01);
            ShowWindow(false);

            // The callback runs after the window has been hidden and receives the count as
            // selected.
            this.onUpdateLuckyStoneCount(this.inputLuckyStoneCount);
        }

        /// <summary>
        /// -버튼 클릭
        /// </summary>
        private void onClickMinus()
        {
            _playEffect(E_SoundPath.BtnSelect01);
            // This is only reachable while minus is enabled, which UpdateWindow allows only when
            // the count is above 0.
            this.inputLuckyStoneCount--;
            this.bicSuccessRate -= LUCKY_VALUE;
            UpdateWindow();
        }

        /// <summary>
        /// +버튼 클릭
        /// </summary>
        private void onClickPlus()
        {
            _playEffect(E_SoundPath.BtnSelect01);
            this.inputLuckyStoneCount++;
            // The rate rises in step with the count. For example, a starting rate of 60 with two
            // presses gives 100, which disables plus.
            this.bicSuccessRate += LUCKY_VALUE;
            UpdateWindow();
        }

        #endregion
    }
}
