/*
 * Shows the achievement list with one tab each for daily, weekly and lifetime entries. UpdateData
 * reads the completion percent and entry list for the selected tab from the achievement manager
 * and preloads the item data for item gifts. It then passes the list to the wrap-content helper
 * that fills the rows, and sets each tab's "new" marker from its pending rewards. UpdateData runs
 * when the window is shown, when the tab changes, and when the UI manager forwards a list update.
 * The close button destroys the whole achievement UI.
 */
namespace Script.UI.Achievement
{
    using System;
    using System.Collections.Generic;
    using Script.Data.Achieve;
    using Script.Data.Enum;
    using Script.Data.Item;
    using Script.Data.Manager;
    using Script.GameSystem.Manager;
    using Script.UI.Base;
    using Script.UI.Common;
    using UnityEngine;
    public class AchievementWindow : WindowObject
    {
        private UILabel labelAchievement;

        private UIWrapContentTwoHelper<AchievementBar, DUserAchieve> content;

        // New
        private GameObject goDailyNew;
        private GameObject goWeeksNew;
        private GameObject goAchieveNew;

        private TabHelper<E_AchievementCategory> tabHelper;
        /// <summary>
        /// Read through tabHelper, so it is valid only after init has created the helper.
        /// </summary>
        E_AchievementCategory selectedTab { get { return tabHelper.SelectedTab; } }
        /// <summary>
        /// Written by UpdateData and read by updateWindow, which runs only from onLocalize. The
        /// label therefore shows the percent that was stored when localization last ran.
        /// </summary>
        private int achievePercent;
        protected override void init()
        {
            this.goDailyNew = this.GetUIContainer.Get<Transform>("DailyNew").gameObject;
            this.goWeeksNew = this.GetUIContainer.Get<Transform>("WeeksNew").gameObject;
            this.goAchieveNew = this.GetUIContainer.Get<Transform>("AchieveNew").gameObject;

            this.goDailyNew.SetActive(false);
            this.goWeeksNew.SetActive(false);
            // The markers start hidden, and UpdateData turns on each one whose category has an
            // unclaimed reward.
            this.goAchieveNew.SetActive(false);

            this.tabHelper = new TabHelper<E_AchievementCategory>(this.GetUIContainer.Get<Transform>("ToggleRoot").gameObject);
            this.tabHelper.FindChildsInToggleHelper();
            this.labelAchievement =this.GetUIContainer.Get<UILabel>("labelAchievement");
            // The summary label starts hidden, and nothing in this class shows it again.
            this.labelAchievement.gameObject.SetActive(false);

            this.content = UIWrapContentTwoHelper<AchievementBar, DUserAchieve>.NewInstance(this.GetUIContainer.Get<UIWrapContentAdvancedTwo>("WrapContent"));
            
            EventDelegate.Add(this.GetUIContainer.Get<UIButton>("btnClose").onClick,() =>
            {
                AchievementUIManager.DestroyUI();
                SoundManager.Instance.PlayEffect(E_SoundPath.BtnBack01);
            });

            // Switching tabs rebuilds the list with sorting, because UpdateData defaults isSort to
            // true.
            this.tabHelper.onChangedTab += (Tab) =>
            {
                this.UpdateData();
            };
        }

        protected override void destroy()
        {
        }

        public void UpdateData(bool isSort = true)
        {
            // Without the achievement manager the list and the markers keep their previous
            // contents.
            if (NonCreateSingleton<AchievementManager>.Instance == null)
            {
                return;
            }

            this.achievePercent = NonCreateSingleton<AchievementManager>.Instance.GetAchievePercent(this.tabHelper.SelectedTab);
            List<DUserAchieve> list = NonCreateSingleton<AchievementManager>.Instance.GetProgressAchievementList(this.tabHelper.SelectedTab);

            if (list != null)
            {
                // The ids of item-type gifts are collected so that ItemDataManager can read them
                // as a group before the rows are built, which lets each row's reward item show its
                // details.
                List<int> items = new List<int>(list.Count);
                for(int i = 0; i < list.Count; ++i)
                {
                    var data = list[i].mAchieveData;
                    if (data.gift_type == E_GiftType.ITEM)
                    {
                        items.Add(data.gift);
                    }
                }

                NonCreateSingleton<ItemDataManager>.Instance.ReadItemList(items);
            }
          
            // A null list is passed through unchanged. isSort is false only when the manager's
            // update event asks for it.
            this.content.SetData(list, isSort);

            // Daily
            List<DUserAchieve> tList;
            // Each marker is checked against its own category's list, independent of the selected
            // tab. A category whose list is null keeps its marker's last state.
            tList = NonCreateSingleton<AchievementManager>.Instance.GetProgressAchievementList(E_AchievementCategory.Daily);
            if (tList != null)
            {
                var tIsNew = tList.Exists(achieve => achieve.AchieveState == E_CompleteType.StandByReward);
                this.goDailyNew.SetActive(tIsNew);
            }

            // Weeks
            tList = NonCreateSingleton<AchievementManager>.Instance.GetProgressAchievementList(E_AchievementCategory.Weeks);
            if(tList != null)
            {
                var tIsNew = tList.Exists(achieve => achieve.AchieveState == E_CompleteType.StandByReward);
                this.goWeeksNew.SetActive(tIsNew);
            }

            // Achieve
            tList = NonCreateSingleton<AchievementManager>.Instance.GetProgressAchievementList(E_AchievementCategory.Achievement);
            if (tList != null)
            {
                var tIsNew = tList.Exists(achieve => achieve.AchieveState == E_CompleteType.StandByReward);
                this.goAchieveNew.SetActive(tIsNew);
            }
        }

        void updateWindow()
        {
            string achieveText = this.textSubTitle(this.selectedTab);
            
            // Produces a string such as the category name followed by the localized completion
            // text built from achievePercent, for example a percent of 40.
            string completeText = LocalUtil.ToText(E_LocalizeKey.A440, this.achievePercent);

            this.labelAchievement.text = achieveText + " " + completeText;
        }

        private string textSubTitle(E_AchievementCategory category)
        {
            switch (category)
            {

                case E_AchievementCategory.Daily:
                    return LocalUtil.ToText(E_LocalizeKey.A542);
                case E_AchievementCategory.Weeks:
                    return LocalUtil.ToText(E_LocalizeKey.A543);
                case E_AchievementCategory.Achievement:
                    return LocalUtil.ToText(E_LocalizeKey.A402);
            }
            // Reached only for a category outside these three cases, which gives an empty title.
            return string.Empty;
        }

        protected override void overrideShowWindow(bool show)
        {
            // Hiding the window leaves the data as it is; only showing it triggers a refresh.
            if(show)
            {
                this.UpdateData();
            }
        }

        protected override void onLocalize()
        {
            // The tab labels reuse the same localized category names that textSubTitle gives to
            // the summary label.
            this.tabHelper.GetToggle(E_AchievementCategory.Daily).DefaultText = this.textSubTitle(E_AchievementCategory.Daily);
            this.tabHelper.GetToggle(E_AchievementCategory.Weeks).DefaultText = this.textSubTitle(E_AchievementCategory.Weeks);
            this.tabHelper.GetToggle(E_AchievementCategory.Achievement).DefaultText = this.textSubTitle(E_AchievementCategory.Achievement);

            this.GetUIContainer.Get<UILabel>("labelUIName").text = LocalUtil.ToText(E_LocalizeKey.A402);

            this.updateWindow();
        }
    }
}
