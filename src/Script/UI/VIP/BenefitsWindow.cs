/*
 * Lists every VIP grade through a recycling wrap content whose pooled rows are BenefitListBar
 * components. Each time the window is shown it reloads the grade list from VIPDataManager, and a
 * row's view click is forwarded with its grade to onShowDetailWindow.
 */
using Script.Data.DNData;
using Script.Data.Manager;
using Script.GameSystem;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.VIP.Bar;
using System;
using System.Collections.Generic;

namespace Script.UI.VIP
{
    /// <summary>
    /// VIP 레벨별 혜택 리스트
    /// </summary>
    public class BenefitsWindow : WindowObject
    {
        private UIWrapContentTwoHelper<BenefitListBar, VIPGradeData> contentHelper;
        private List<VIPGradeData> dataList;

        public Action<VIPGradeData> onShowDetailWindow { get; set; }

        protected override void init()
        {
            UIWrapContentAdvancedTwo wraoContent = GetUIContainer.Get<UIWrapContentAdvancedTwo>("wrapContent");
            contentHelper = new UIWrapContentTwoHelper<BenefitListBar, VIPGradeData>(wraoContent);

            // 초기 셋팅
            var list = contentHelper.GetListT();
            // The callback is set once per pooled row rather than per data item, since rows are
            // reused for different grades.
            for (int i = 0; i < list.Count; ++i)
            {
                list[i].onClickedShowDetail = onClickedBtnView;
            }
        }

        protected override void destroy()
        {
        }

        protected override void overrideShowWindow(bool show)
        {
            if (!show)
                return;

            updateWindow();
        }

        protected override void onLocalize()
        {

        }

        private void onClickedBtnView(VIPGradeData data)
        {
            CustomUtils.Execute(onShowDetailWindow, data);
        }

        private void updateWindow()
        {
            dataList = VIPDataManager.Instance.GetVIPGradeDataList();

            // Uses the sorting path of SetData and leaves the paging button off.
            contentHelper.SetData(dataList);
        }
    }
}
