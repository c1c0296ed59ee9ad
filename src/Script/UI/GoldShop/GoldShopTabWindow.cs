using System;
using Script.Data.Enum;
using Script.UI.Base;
using Script.UI.Common;
using UnityEngine;

namespace Script.UI.GoldShop
{
    /// <summary>
    /// The gold shop's tabs, one per work window.
    /// </summary>
    public class GoldShopTabWindow : WindowObject
    {
        private TabHelper<E_GoldShopType> tabHelper;
        private bool isNotified;

        /// <summary>
        /// Raised when a tab is switched on.
        /// </summary>
        public Action<E_GoldShopType> onChangedShopType { get; set; }

        protected override void init()
        {
            tabHelper = new TabHelper<E_GoldShopType>(GetUIContainer.Get<Transform>("Tab").gameObject);
            tabHelper.FindChildsInToggleHelper();
            tabHelper.onChangedTab += (shopType) =>
            {
                isNotified = true;
                CustomUtils.Execute(onChangedShopType, shopType);
            };
        }

        protected override void destroy()
        {
        }

        protected override void overrideShowWindow(bool show)
        {
            // The screen opens on the first tab.
            if (show)
            {
                SetShopType(E_GoldShopType.Upgrade);
            }
        }

        protected override void onLocalize()
        {
            setTabText(E_GoldShopType.Upgrade, E_LocalizeKey.A202);
            setTabText(E_GoldShopType.Decompose, E_LocalizeKey.A203);
            setTabText(E_GoldShopType.Soul, E_LocalizeKey.A669);
            setTabText(E_GoldShopType.Costume, E_LocalizeKey.A170);
            setTabText(E_GoldShopType.Pet, E_LocalizeKey.A171);
        }

        /// <summary>
        /// Switches to a tab from code; the tab's change is reported as a tap would be.
        /// </summary>
        public void SetShopType(E_GoldShopType shopType)
        {
            isNotified = false;
            tabHelper.SelectTab(shopType);

            // A toggle that was on already, or has not started yet, reports nothing.
            if (!isNotified)
            {
                CustomUtils.Execute(onChangedShopType, shopType);
            }
        }

        private void setTabText(E_GoldShopType shopType, E_LocalizeKey key)
        {
            UIToggleHelper toggle = tabHelper.GetToggle(shopType);
            if (toggle != null)
            {
                toggle.LocalKey = key;
            }
        }
    }
}
