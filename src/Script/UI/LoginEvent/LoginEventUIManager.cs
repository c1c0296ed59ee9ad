/*
 * Opens the monthly login bonus screens. It reads the reward list for the bonus ID and today's
 * reward, and passes the codes of item rewards to ReadItemList. It then shows the calendar window,
 * and after the loading screen is gone it shows the daily reward popup.
 */
using UnityEngine;
using System.Collections.Generic;
using Script.UI.Base;
using Script.Data.DNData;
using Script.Data.Manager;
using Script.GameSystem.Manager;

namespace Script.UI.LoginEvent
{
    public class LoginEventUIManager : UIManagerSingleton<LoginEventUIManager>
    {
        LoginEventWindow mLoginEventWindow;
        LoginRewardWindow mLoginRewardWindow;
        
        public LoginEventUIManager()
        {
            
        }

        protected override void init()
        {
            mLoginEventWindow = GetWindow<LoginEventWindow>();
            mLoginRewardWindow = GetWindow<LoginRewardWindow>();
        }
        
        protected override void destroy()
        {
            
        }


        protected override void __setVisible(bool visible)
        {
            
        }

        public void SetLoginBonusID(int loginBonusYYMM, int loginBonusID)
        {
            // The list feeds the calendar cells, and dailyReward is used by both windows.
            var list = LoginBonusDataManager.Instance.GetEventPeriodDataList(loginBonusID);
            var dailyReward = LoginBonusDataManager.Instance.GetLoginBonusData(loginBonusID);

            var itemCodeList = new List<int>();
            // Only ITEM gifts are collected. Their codes go to ReadItemList before the windows
            // look items up by code.
            for(int i = 0; i < list.Count; i++)
            {
                if (list[i].GetGiftType == Data.Enum.E_GiftType.ITEM)
                    itemCodeList.Add(list[i].gift);

            }
            ItemDataManager.Instance.ReadItemList(itemCodeList);

            mLoginEventWindow.ShowWindow(list, dailyReward, loginBonusYYMM);
            // The popup waits in a coroutine, so the calendar is shown first.
            StartCoroutine( WaitForSecond(dailyReward));
        }

        /// <summary>
        /// Checks once per frame while LoadingManager reports visible, then waits half a second
        /// more before showing the popup. A null dailyReward leaves the popup closed.
        /// </summary>
        System.Collections.IEnumerator WaitForSecond(LoginBonusData dailyReward)
        {
            while(LoadingManager.IsVisible)
            {
                yield return null;
            }
            yield return new WaitForSeconds(0.5f);

            mLoginRewardWindow.ShowWindow(dailyReward);

            
        }

    }
}
