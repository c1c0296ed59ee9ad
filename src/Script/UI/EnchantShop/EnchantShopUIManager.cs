/*
 * Builds the enchant shop from its tab window and enchant window, routes tab changes to the
 * enchant window, and forwards item data and inventory updates to it.
 */
using UnityEngine;

using Script.UI.Base;
using Script.Data.Enum;
using Script.UI.ContentsShop;
using Script.UI.Common;

using Script.UI.EnchantShop.Data;
using Script.GameSystem;

namespace Script.UI.EnchantShop
{
    //==============================================================
    public class EnchantShopUIManager : ContentsUIManagerBase<EnchantShopUIManager>
    {
        public EnchantShopTabWindow TabWindow { get; private set; }
        public EnchantShopWindow EnchantWindow { get; private set; }

        protected override void init()
        {
            TabWindow = GetWindow<EnchantShopTabWindow>();
            EnchantWindow = GetWindow<EnchantShopWindow>();

            // Combines EnchantWindow.onChangeTab into the tab helper's callback so that switching
            // tabs reaches the enchant window; both windows are shown before base.init runs.
            TabWindow.onChangeTab += EnchantWindow.onChangeTab;

            TabWindow.ShowWindow(true);
            EnchantWindow.ShowWindow(true);

            base.init();
        }

        protected override void destroy()
        {
            base.destroy();
        }

        protected override void __setVisible(bool visible)
        {
        }
        //==============================================================
        protected override void SetData(DCharItem charItem)
        {
            // The material window's callbacks are pointed back at the enchant window before the
            // main item is set.
            EnchantWindow.InitMaterilWindowEvent();
            EnchantWindow.SetMainItem(charItem);
        }

        public override void UpdateNewItem()
        {
            EnchantWindow.UpdateNewItem();
        }
    }
}
