/*
 * Detail window that sets the player's current VIP benefits beside those of one chosen grade.
 * SetData stores the grade and shows the window. Showing runs updateWindow, which reads the
 * player's level and the grade list and fills the two CompareBenefitsInfo panels. Both close
 * buttons only hide the window.
 */
using Script.Data.DNData;
using Script.Data.Enum;
using Script.Data.Manager;
using Script.Data.VIP;
using Script.GameSystem;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;
using System.Collections.Generic;

namespace Script.UI.VIP
{
    /// <summary>
    /// 레벨별 혜택 상세 보기
    /// </summary>
    public class BenefitsViewWindow : WindowObject
    {
        private UILabel labelUIName;

        private UIButton btnClose2;
        private UIButtonHelper btnClose;

        private Sub.CompareBenefitsInfo nowVIPBenefits;
        private Sub.CompareBenefitsInfo nextVIPBenefits;

        private VIPGradeData gradeData;

        protected override void init()
        {
            // Widgets are looked up by name, and the click wiring and updateWindow use them
            // without null checks.
            labelUIName = GetUIContainer.Get<UILabel>("labelUIName");

            btnClose2 = GetUIContainer.Get<UIButton>("btnClose2");
            btnClose = GetUIContainer.Get<UIButtonHelper>("btnClose");

            nowVIPBenefits = GetUIContainer.Get<Sub.CompareBenefitsInfo>("nowVIPBenefits");
            nextVIPBenefits = GetUIContainer.Get<Sub.CompareBenefitsInfo>("nextVIPBenefits");

            EventDelegate.Add(btnClose2.onClick, onClickedBtnClose);
            EventDelegate.Add(btnClose.onClick, onClickedBtnClose);
        }

        protected override void destroy()
        {
        }

        protected override void overrideShowWindow(bool show)
        {
            if (show)
            {
                updateWindow();
            }
        }

        protected override void onLocalize()
        {
            labelUIName.text = LocalUtil.ToText(E_LocalizeKey.A549);     // 레벨별 혜택 상세 보기
        }

        private void onClickedBtnClose()
        {
            ShowWindow(false);
        }

        /// <summary>
        /// The grade is stored before ShowWindow because showing calls updateWindow, which reads
        /// it; a null grade is treated as level 0.
        /// </summary>
        public void SetData(VIPGradeData data)
        {
            gradeData = data;
            ShowWindow(true);
        }

        private void updateWindow()
        {
            // Both managers are dereferenced without checks, so they must exist whenever the
            // window is shown.
            List<VIPGradeData> vipGradeDataList = VIPDataManager.Instance.GetVIPGradeDataList();
            int myVipLevel = VIPManager.Instance.VIPLevel;
            int myVipExp = VIPManager.Instance.VIPExp;
            int searchVipLevel = gradeData != null ? gradeData.VIPLevel : 0;

            int needExp = 0;
            foreach (VIPGradeData item in vipGradeDataList)
            {
                if (item.VIPLevel >= myVipLevel && item.VIPLevel < searchVipLevel)
                {
                    needExp += item.NeedExp;
                }
            }
            needExp = needExp - myVipExp;

            nowVIPBenefits.TextLabelVIPLevel = LocalUtil.ToText(E_LocalizeKey.A553, myVipLevel);
            // The left panel shows the player's own benefits from VIPManager, while the right one
            // looks up benefits by the chosen level, e.g. grade 5 shows level 5 benefits whatever
            // the player's level.
            nowVIPBenefits.SetData(VIPManager.Instance.MyVIPBenefitsData);
            nextVIPBenefits.TextLabelVIPLevel = LocalUtil.ToText(E_LocalizeKey.A554, searchVipLevel);
            int textNeedExp = myVipLevel >= searchVipLevel ? 0 : needExp;
            nextVIPBenefits.TextLabelNeedExp = string.Empty;
            VIPBenefitsData nextData = VIPDataManager.Instance.GetVIPBenefitsData(searchVipLevel);
            nextVIPBenefits.SetData(nextData);
        }
    }
}
