/*
 * Plays a two-step VIP level-up popup. Creating the manager shows the production window, and its
 * OK button hides it and shows the level-up window, which plays a sound and shows the current
 * level's benefits and rewards. Closing the second window destroys the whole manager.
 */
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.VIP.Sub;
using UnityEngine;

namespace Script.UI.VIPLevelUp
{
    public class VIPLevelUpUIManager : UIManagerSingleton<VIPLevelUpUIManager>
    {
        protected override void init()
        {
            this.GetWindow<VIPLevelUpProductionWindow>().ShowWindow();
        }

        protected override void destroy() { }

        /// <summary>
        /// Empty, so visibility requests to this manager have no effect.
        /// </summary>
        protected override void __setVisible(bool visible) { }
    }

    public class VIPLevelUpProductionWindow : WindowObject
    {
        private UIButtonHelper btnOk;

        protected override void init()
        {
            this.btnOk = this.GetUIContainer.Get<UIButtonHelper>("BtnOK");
            EventDelegate.Add(btnOk.onClick, () =>
            {
                this.ShowWindow(false);
                UIManagerSingleton<VIPLevelUpUIManager>.Instance.GetWindow<VIPLevelUpWindow>().ShowWindow();
            });
        }

        protected override void destroy() { }

        protected override void overrideShowWindow(bool show)
        {
            // Relocalizes on each show so the description picks up the current VIP level.
            if (show)
                this.onLocalize();
        }

        protected override void onLocalize()
        {
            this.GetUIContainer.Get<UILabel>("LabelUIName").text = LocalUtil.ToText(E_LocalizeKey.A474);
            this.GetUIContainer.Get<UILabel>("LabelDescription").text = LocalUtil.ToText(E_LocalizeKey.A863, VIPManager.Instance.VIPLevel);
            this.btnOk.ButtonText = LocalUtil.ToText(E_LocalizeKey.A94);
        }
    }

    public class VIPLevelUpWindow : WindowObject
    {
        private BenefitsInfo benefitInfo;
        private VIPRewardInfo rewardInfo;

        protected override void init()
        {
            this.benefitInfo = this.GetUIContainer.Get<BenefitsInfo>("BenefitsInfo");
            this.rewardInfo = this.GetUIContainer.Get<VIPRewardInfo>("VIPRewardInfo");

            EventDelegate.Add(this.GetUIContainer.Get<UIButton>("BtnClose").onClick, () =>
            {
                // Destroys the whole level-up UI, both windows included.
                UIManagerSingleton<VIPLevelUpUIManager>.DestroyUI();
            });
        }

        protected override void destroy() { }

        protected override void overrideShowWindow(bool show)
        {
            if (show)
            {
                SoundManager.Instance.PlayEffect(E_SoundPath.S7);
                // Viewing the player's own level makes BenefitsInfo show the A681 text instead of
                // a needed-exp line.
                this.benefitInfo.UpdateVIPLevel(VIPManager.Instance.VIPLevel);
                this.rewardInfo.UpdateVIPLevel(VIPManager.Instance.VIPLevel);
            }
        }

        protected override void onLocalize()
        {
            this.GetUIContainer.Get<UILabel>("LabelUIName").text = LocalUtil.ToText(E_LocalizeKey.A474);
            this.GetUIContainer.Get<UILabel>("LabelDesription").text = LocalUtil.ToText(E_LocalizeKey.A862);
        }
    }
}
