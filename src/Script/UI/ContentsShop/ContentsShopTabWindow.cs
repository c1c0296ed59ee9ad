/*
 * Drives the shop's tab bar. Each toggle gets its localized label, and selecting a tab hides the
 * toggles of the other tab group so only related tabs stay visible. Tab changes are published
 * through onChangeTab.
 */
using System;
using Script.UI.Base;
using Script.UI.Common;
using Script.Data.Enum;
using Script.UI.ContentsShop.Data;
using UnityEngine;

namespace Script.UI.ContentsShop {
    public class ContentsShopTabWindow : WindowObject
    {
        #region NguiElement
        TabHelper<E_ContentsShopTab> tabHelper;
        UIGrid grid;
        #endregion NguiElement

        /// <summary>
        /// Reads and writes the helper's delegate, so += on this property adds to the helper's
        /// handler list; it needs init to have run first.
        /// </summary>
        public Action<E_ContentsShopTab> onChangeTab { get { return tabHelper.onChangedTab; } set { tabHelper.onChangedTab = value; } }

        protected override void init()
        {
            tabHelper = new TabHelper<E_ContentsShopTab>(GetUIContainer.Get<Transform>("Toggle").gameObject);
            tabHelper.FindChildsInToggleHelper();

            grid = GetUIContainer.Get<UIGrid>("Grid");
        }

        protected override void destroy()
        {
        }

        protected override void overrideShowWindow(bool show)
        {
        }

        protected override void onLocalize()
        {
            tabHelper.GetToggle(E_ContentsShopTab.Upgrade).LocalKey = E_LocalizeKey.A202;
            tabHelper.GetToggle(E_ContentsShopTab.Decompose).LocalKey = E_LocalizeKey.A203;
            tabHelper.GetToggle(E_ContentsShopTab.Enchant).LocalKey = E_LocalizeKey.A669;
            tabHelper.GetToggle(E_ContentsShopTab.Costume).LocalKey = E_LocalizeKey.A170;
            tabHelper.GetToggle(E_ContentsShopTab.Pet).LocalKey = E_LocalizeKey.A171;
        }

        public void SelectTab(E_ContentsShopTab tab)
        {
            tabHelper.SelectTab(tab);

            // Upgrade, Decompose and Enchant form one group, and Costume and Pet another. The
            // other group's toggles are hidden, and this method never shows a toggle again.
            switch(tab)
            {
                case E_ContentsShopTab.Upgrade:
                case E_ContentsShopTab.Decompose:
                case E_ContentsShopTab.Enchant:
                    tabHelper.GetToggle(E_ContentsShopTab.Costume).SetActive(false);
                    tabHelper.GetToggle(E_ContentsShopTab.Pet).SetActive(false);
                    break;
                case E_ContentsShopTab.Costume:
                case E_ContentsShopTab.Pet:
                    tabHelper.GetToggle(E_ContentsShopTab.Upgrade).SetActive(false);
                    tabHelper.GetToggle(E_ContentsShopTab.Decompose).SetActive(false);
                    tabHelper.GetToggle(E_ContentsShopTab.Enchant).SetActive(false);
                    break;
            }

            // Repositions the grid so the remaining toggles close the gaps left by hidden ones.
            grid.Reposition();
        }
    }
}
