/*
 * Shows the player's VIP status and lets them page through VIP levels to preview each level's
 * rewards and benefits. init binds the child widgets by name and wires four buttons. Left and
 * right step the previewed level, the my-VIP button returns to the player's real level, and
 * buy-diamond opens the cash shop. Every change of the previewed level goes through one property
 * setter into updateVIPLevel, which passes the level on to the reward and benefit panels.
 */
using Script.Data.DNData;
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.CashShop;
using Script.UI.Common;
using Script.UI.VIP.Sub;
using UnityEngine;

namespace Script.UI.VIP
{
    public class MyVIPWindow : WindowObject
    {
        private MyVIPInfo myVIPInfo;
        private UIButtonHelper btnBuyDia;
        private UIButtonHelper btnGoMyVIP;
        private UIButtonHelper btnLeft;
        private UIButtonHelper btnRight;
        private VIPRewardInfo vipRewardInfo;
        private BenefitsInfo benefitsInfo;

        /// <summary>
        /// Starts at -1, below any level the manager or the arrow buttons produce, so the first
        /// assignment on show differs and triggers a refresh.
        /// </summary>
        private int nowPrintedVIPLevel = -1;
        private int mNowPrintedVIPLevel
        {
            get
            {
                return this.nowPrintedVIPLevel;
            }
            set
            {
                // Because of this equality guard, assigning the level already shown does nothing,
                // so re-showing the window at an unchanged level leaves the panels as they were.
                if (this.nowPrintedVIPLevel == value)
                    return;

                this.nowPrintedVIPLevel = value;
                this.updateVIPLevel();
            }
        }

        protected override void init()
        {
            this.myVIPInfo = this.GetUIContainer.Get<MyVIPInfo>("myVIPInfo");
            this.btnBuyDia = this.GetUIContainer.Get<UIButtonHelper>("btnBuyDia");
            this.btnGoMyVIP = this.GetUIContainer.Get<UIButtonHelper>("btnGoMyVIP");
            this.vipRewardInfo = this.GetUIContainer.Get<VIPRewardInfo>("vipRewardInfo");
            this.benefitsInfo = this.GetUIContainer.Get<BenefitsInfo>("benefitsInfo");
            this.btnLeft = this.GetUIContainer.Get<UIButtonHelper>("BtnLeft");
            this.btnRight = this.GetUIContainer.Get<UIButtonHelper>("BtnRight");

            EventDelegate.Add(this.btnBuyDia.onClick, this.onClickedBtnBuyDia);
            EventDelegate.Add(this.btnGoMyVIP.onClick, this.updateMyVIPLevel);
            // Stepping has no bound here; the range 0 to VIPMaxLevel is kept by updateVIPLevel
            // disabling each arrow at its end.
            EventDelegate.Add(this.btnLeft.onClick, () =>
            {
                --this.mNowPrintedVIPLevel;
            });
            EventDelegate.Add(this.btnRight.onClick, () =>
            {
                ++this.mNowPrintedVIPLevel;
            });
        }

        protected override void destroy() { }

        protected override void overrideShowWindow(bool show)
        {
            if (show)
            {
                this.updateMyVIPLevel();
            }
        }

        protected override void onLocalize()
        {
            this.btnBuyDia.LocalKey = E_LocalizeKey.A550;
            this.btnGoMyVIP.LocalKey = E_LocalizeKey.A677;
        }

        //다이아 구매하기 클릭
        private void onClickedBtnBuyDia()
        {
            CashShopUIManager.CreateUI(E_ShopType.Diamond, E_DetailShopType.Detail01);
        }

        //현재 vip레벨로 정보 출력.
        private void updateMyVIPLevel()
        {
            // Falls back to level 0 when no VIP manager exists.
            this.mNowPrintedVIPLevel = VIPManager.Instance != null ? VIPManager.Instance.VIPLevel : 0;

            // Restarts the countdown each time, even when the level assignment above was a no-op.
            this.myVIPInfo.StartCheckTime();
        }

        private void updateVIPLevel()
        {
            // Example: with a max level of 10, level 0 disables left, level 10 disables right, and
            // level 3 enables both.
            this.btnLeft.isEnabled = this.nowPrintedVIPLevel > 0;
            this.btnRight.isEnabled = this.nowPrintedVIPLevel < Data.Manager.VIPDataManager.Instance.VIPMaxLevel;

            this.vipRewardInfo.UpdateVIPLevel(this.nowPrintedVIPLevel);
            this.benefitsInfo.UpdateVIPLevel(this.nowPrintedVIPLevel);
        }
    }
}
