/*
 * A popup that lists the benefits of the player's current VIP level, refreshed each time it is
 * shown; both close buttons only hide it.
 */
using Script.Data.Enum;
using Script.Data.VIP;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.VIP.Sub;
using UnityEngine;

namespace Script.UI.VIP
{
    public class VIPHelpWindow : WindowObject
    {
        private UILabel labelUIName;
        private UIButton btnClose2;
        private UIButtonHelper btnClose;
        private BenefitsLabelList labelList;

        protected override void init()
        {
            this.labelUIName = this.GetUIContainer.Get<UILabel>("labelUIName");
            this.btnClose2 = this.GetUIContainer.Get<UIButton>("btnClose2");
            this.btnClose = this.GetUIContainer.Get<UIButtonHelper>("btnClose");
            this.labelList = this.GetUIContainer.Get<BenefitsLabelList>("labelList");

            EventDelegate.Add(this.btnClose2.onClick, this.onClickedBtnClose);
            EventDelegate.Add(this.btnClose.onClick, this.onClickedBtnClose);
        }

        protected override void destroy() { }

        protected override void overrideShowWindow(bool show)
        {
            if (show)
            {
                this.updateWindow();
            }
        }

        protected override void onLocalize()
        {
            this.labelUIName.text = LocalUtil.ToText(E_LocalizeKey.A548);
            this.btnClose.LocalKey = E_LocalizeKey.A96;
        }

        //닫기버튼 클릭시
        private void onClickedBtnClose()
        {
            this.ShowWindow(false);
        }

        /// <summary>
        /// The player's own benefits are passed as the data, so SetData's level comparison is false
        /// and the lines come out plain; null data gives the single no-benefits line.
        /// </summary>
        private void updateWindow()
        {
            //현재 내 레벨의 혜택을 보여줘라
            this.labelList.SetData(VIPManager.Instance.MyVIPBenefitsData);
        }
    }
}
