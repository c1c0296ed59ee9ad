/*
 * Sets up the VIP screen: init fetches the windows, marks the sell window as the VIP shop and
 * opens the VIP window. ShowWindow shows at most one of the my-level and shop windows by tab and
 * leaves the VIP window as it is. SetShopData loads the VIP shop items for a detail category.
 */
using Script.Data;
using Script.Data.Enum;
using Script.Data.Manager;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.CashShop;
using Script.UI.VIP.Bar;

namespace Script.UI.VIP
{
    public class VIPUIManager : UIManagerSingleton<VIPUIManager>
    {
        private VIPWindow mVIPWindow;
        private MyVIPWindow mMyVIPWindow;
        private CashShopSellWindow mCashShopSellWindow;
        private CashShopBoxOpenWindow mCashShopOpenBoxWindow;

        protected override void init()
        {
            mVIPWindow = GetWindow<VIPWindow>();
            mMyVIPWindow = GetWindow<MyVIPWindow>();
            mCashShopSellWindow = GetWindow<CashShopSellWindow>();
            mCashShopOpenBoxWindow = GetWindow<CashShopBoxOpenWindow>();

            // 초기 셋팅
            mCashShopSellWindow.type = CashShopSellWindow.E_UIType.VIPShop;

            mVIPWindow.ShowWindow(true);
        }

        protected override void destroy()
        {
        }

        protected override void __setVisible(bool visible)
        {
        }

        public void ShowWindow(E_TabMode tabMode)
        {
            // Any other tab hides both of these windows.
            mMyVIPWindow.ShowWindow(tabMode == E_TabMode.MyLevel);
            mCashShopSellWindow.ShowWindow(tabMode == E_TabMode.Shop);
        }

        public void SetShopData(CashShop.E_DetailShopType detail = E_DetailShopType.Detail01)
        {
            // The detail category is passed to the item data manager as a byte.
            mCashShopSellWindow.SetData(ItemDataManager.Instance.GetShopItemData(E_ShopType.VIP, (byte)detail));
        }
    }
}
