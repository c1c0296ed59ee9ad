/*
 * The calendar window of the monthly login bonus. It shows the event period, the number of days
 * logged in and one cell per reward day, with every day up to the current reward day checked. The
 * close button destroys the whole login event UI, not just this window.
 */
using UnityEngine;
using System.Collections.Generic;
using Script.UI.Base;
using Script.Data.DNData;
using Script.Data.Manager;
using Script.UI.Common;
using Script.Data.Enum;

namespace Script.UI.LoginEvent
{
    public class LoginEventWindow : WindowObject
    {

        UILabel labelEventPeriod;
        UILabel labelLoginCount;
        UILabel labelDescription;
        UIButtonHelper btnClose;

        /// <summary>
        /// Filled in init with every LoginRewardItem under ItemList, in hierarchy order. The 25
        /// only sets the starting capacity.
        /// </summary>
        List<LoginRewardItem> rewardItemList = new List<LoginRewardItem>(25);

        public LoginEventWindow()
        {
        }

        protected override void init()
        {
            labelEventPeriod = GetUIContainer.Get<UILabel>("LabelEventPeriod");
            labelLoginCount = GetUIContainer.Get<UILabel>("LabelLoginCount");
            labelDescription = GetUIContainer.Get<UILabel>("LabelDescription");

            btnClose = GetUIContainer.Get<UIButtonHelper>("BtnClose");
            EventDelegate.Add(btnClose.onClick, () =>
            {
                LoginEventUIManager.DestroyUI();
                SoundManager.Instance.PlayEffect(Data.Enum.E_SoundPath.BtnBack01);
            });

            foreach (var obj in GetUIContainer.Get<Transform>("ItemList").GetComponentsInChildren<LoginRewardItem>())
            {
                rewardItemList.Add(obj);
            }
        }

        protected override void destroy()
        {
        }

        /// <summary>
        /// Data is applied before the window is shown.
        /// </summary>
        public void ShowWindow(List<LoginBonusData> list, LoginBonusData reward, int loginBonusYYMM)
        {
            SetData(list, reward, loginBonusYYMM);
            ShowWindow(true);
        }

        protected override void overrideShowWindow(bool show)
        {
            
        }

        protected override void onLocalize()
        {
            GetUIContainer.Get<UILabel>("LabelUIName").text = LocalUtil.ToText(Data.Enum.E_LocalizeKey.A584);
            labelDescription.text = LocalUtil.ToText(Data.Enum.E_LocalizeKey.A582);
        }

        void SetData(List<LoginBonusData> list, LoginBonusData reward, int loginBonusYYMM)
        {
            // With a null reward the labels and cells keep their previous content, but the window
            // is still shown.
            if(reward == null)
            {
                Constants.LogError("reward is null");
                return;
            }
            
            // loginBonusYYMM holds the year times 100 plus the month. For example, 1511 gives year
            // 15 and month 11, so the period runs from day 1 to 30. A month outside 1 to 12 makes
            // DaysInMonth throw.
            int year = loginBonusYYMM / 100;
            int month = loginBonusYYMM % 100;

            int     daysOfMonth = System.DateTime.DaysInMonth(year, month);

            labelEventPeriod.text = LocalUtil.ToText(Data.Enum.E_LocalizeKey.A597, month, 1, daysOfMonth);
            labelLoginCount.text = LocalUtil.ToText(Data.Enum.E_LocalizeKey.A583, reward.day);

            // Runs over the cells, not the data, so list must have at least as many entries as
            // there are cells. Cells and entries pair up by index, and a cell is checked when its
            // day is at most reward.day.
            for(int i = 0; i < rewardItemList.Count; i++)
            {
                var item = rewardItemList[i];
                item.SetData(list[i], list[i].day <= reward.day);
            }
        }
        
    }
}
