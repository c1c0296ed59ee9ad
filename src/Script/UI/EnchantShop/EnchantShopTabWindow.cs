/*
 * Shows the enchant shop's tab strip and help button. A TabHelper built from the Toggle object
 * holds the tabs and the selected tab, onChangeTab exposes its change callback to other code, and
 * the help button starts the tutorial that matches the selected tab.
 */
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.EnchantShop.Data;
using System;
using UnityEngine;

namespace Script.UI.EnchantShop
{
    public class EnchantShopTabWindow : WindowObject
    {
        TabHelper<E_EnchantShopTab> tabHelper;

        /// <summary>
        /// Reads and writes the helper's delegate directly, so += from outside combines with
        /// whatever handler is already set there; init must have created tabHelper first.
        /// </summary>
        public Action<E_EnchantShopTab> onChangeTab
        {
            get
            {
                return tabHelper.onChangedTab;
            }
            set
            {
                tabHelper.onChangedTab = value;
            }
        }

        protected override void init()
        {
            tabHelper = new TabHelper<E_EnchantShopTab>(GetUIContainer.Get<Transform>("Toggle").gameObject);
            tabHelper.FindChildsInToggleHelper();

            UIButton CTRL_FIND_BTN_HELP = GetUIContainer.Get<UIButton>("btnHelp");
            EventDelegate.Add(CTRL_FIND_BTN_HELP.onClick, this.onClickedBtnHelp);
        }

        protected override void destroy()
        {
        }
        protected override void overrideShowWindow(bool show)
        {

        }
        protected override void onLocalize()
        {
            tabHelper.GetToggle(E_EnchantShopTab.Enchant).LocalKey = E_LocalizeKey.A283;   // 강화
            tabHelper.GetToggle(E_EnchantShopTab.Change).LocalKey = E_LocalizeKey.A641;  // 변경
        }
        //==============================================================
        void onClickedBtnHelp()
        {
            // Enchant opens the SoulEnchant tutorial and Change the OptionChange one; any other
            // selected tab does nothing.
            switch (tabHelper.SelectedTab)
            {
                case E_EnchantShopTab.Enchant:
                    {
                        // 소울강화 도움말
                        this.startTutorial(E_TutorialType.SoulEnchant);
                    }
                    break;

                case E_EnchantShopTab.Change:
                    {
                        // 옵션변경 도움말
                        this.startTutorial(E_TutorialType.OptionChange);
                    }
                    break;
            }
        }

        /// <summary>
        /// Skips the call when TutorialManager has no instance.
        /// </summary>
        void startTutorial(E_TutorialType tutorialType)
        {
            if (TutorialManager.Instance == null)
            {
                return;
            }

            TutorialManager.Instance.StartTutorial(tutorialType);
        }
    }
}
