/*
 * Tab strip for the upgrade shop, with an item-upgrade tab, a stone-upgrade tab and a help button.
 * A TabHelper built in init over the "Toggle" object holds the tab state. The onChangeTab property
 * exposes its change callback so the manager can route tab changes to the upgrade window. The help
 * button starts the tutorial that matches the currently selected tab.
 */
using Script.Data.Enum;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.UpgradeShop.Data;
using UnityEngine;
using Script.GameSystem.Manager;

namespace Script.UI.UpgradeShop
{
    public class UpgradeShopTabWindow : WindowObject
    {
        //================================================================
        //	변수
        //================================================================

        private TabHelper<E_UpgradeShopTab> tabHelper;

        //================================================================
        //	생성자
        //================================================================

        public UpgradeShopTabWindow()
        {
        }

        //================================================================
        //	프로퍼티
        //================================================================

        public System.Action<E_UpgradeShopTab> onChangeTab
        {
            // There is no backing field: get and set go straight to tabHelper, so the property
            // only works after init has created it. A += on this property reads the callback,
            // combines it, and writes it back.
            get { return this.tabHelper.onChangedTab; }
            set { this.tabHelper.onChangedTab = value; }
        }

        //================================================================
        //	메서드
        //================================================================
        protected override void init()
        {
            this.tabHelper = new TabHelper<E_UpgradeShopTab>(GetUIContainer.Get<Transform>("Toggle").gameObject);
            // Collects the toggle children under the "Toggle" object so that GetToggle and
            // SelectedTab can resolve them.
            this.tabHelper.FindChildsInToggleHelper(null);

            var btnHelp = GetUIContainer.Get<UIButton>("btnHelp");
            EventDelegate.Add(btnHelp.onClick, onClickedBtnHelp);
        }

        protected override void destroy()
        {

        }

        protected override void overrideShowWindow(bool show)
        {
            
        }

        protected override void onLocalize()
        {
            this.tabHelper.GetToggle(E_UpgradeShopTab.ItemUpgrade).LocalKey = E_LocalizeKey.A454;
            this.tabHelper.GetToggle(E_UpgradeShopTab.StoneUpgrade).LocalKey = E_LocalizeKey.A455;
        }
        
        /// <summary>
        /// Tabs other than the two listed fall through the switch, so help does nothing for them.
        /// </summary>
        private void onClickedBtnHelp()
        {
            // 튜토리얼 실행
            switch (this.tabHelper.SelectedTab)
            {
                case E_UpgradeShopTab.ItemUpgrade:
                    startTutorial(E_TutorialType.Upgrade);
                    break;
                case E_UpgradeShopTab.StoneUpgrade:
                    startTutorial(E_TutorialType.UpgradeByStone);
                    break;
            }
        }

        private void startTutorial(E_TutorialType tutorialType)
        {
            // With no TutorialManager instance, the help button does nothing.
            if (TutorialManager.Instance == null)
                return;

            TutorialManager.Instance.StartTutorial(tutorialType);
        }
    }
}
