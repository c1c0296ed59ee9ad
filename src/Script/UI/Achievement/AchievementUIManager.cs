/*
 * Opens the achievement window, clears the manager's new-achievement flag, and asks the manager
 * for a fresh achievement list. It subscribes to the manager's list-update event so that each
 * update refreshes the window, and it unsubscribes on destroy. Each step is skipped when no
 * manager instance exists.
 */
namespace Script.UI.Achievement
{
    using Script.Data.Enum;
    using Script.GameSystem.Manager;
    using Script.UI.Base;
    public class AchievementUIManager : UIManagerSingleton<AchievementUIManager>
    {
        private AchievementWindow mAchievementWindow;

        protected override void init()
        {
            this.mAchievementWindow = this.GetWindow<AchievementWindow>();
            // Showing the window first builds it from the data the manager already has. The list
            // request below then brings a later refresh through onUpdateAchieveList.
            this.mAchievementWindow.ShowWindow(true);
            if (NonCreateSingleton<AchievementManager>.IsInatance)
            {
                NonCreateSingleton<AchievementManager>.Instance.IsNewAchieve = false;
                NonCreateSingleton<AchievementManager>.Instance.SendAchieveList();
                NonCreateSingleton<AchievementManager>.Instance.onUpdateAchieveList += new System.Action<bool>(this.onUpdateAchieveList);
            }
        }

        private void onUpdateAchieveList(bool isSort)
        {
            this.mAchievementWindow.UpdateData(isSort);
        }

        protected override void __setVisible(bool visible)
        {
        }

        protected override void destroy()
        {
            if (NonCreateSingleton<AchievementManager>.IsInatance)
            {
                // Removing a new delegate on the same instance method removes the earlier
                // subscription, because delegate equality compares the target and the method.
                NonCreateSingleton<AchievementManager>.Instance.onUpdateAchieveList -= new System.Action<bool>(this.onUpdateAchieveList);
            }
        }
    }
}
