/*
 * Holds a shop item list found in the UI container and hooks its purchase callback to
 * onBuyShopItem, which returns early on a null item.
 */
using Script.Data.Enum;
using Script.Data.Item;
using Script.GameSystem.Manager;
using Script.UI.Common;

namespace Script.UI.GoldShop
{
    public class ConsumableWindow : Base.WindowObject
    {
        private ShopItemWrapContent shopItemWrapContent;

        protected override void init ()
        {
            shopItemWrapContent = GetUIContainer.Get<ShopItemWrapContent> ("shopItemWrapContent");
            shopItemWrapContent.onBuyShopItem = onBuyShopItem;
        }

        protected override void destroy ()
        {
        }

        protected override void overrideShowWindow (bool show)
        {
            if (show) {
            }
        }

        protected override void onLocalize ()
        {
        }

        private void onBuyShopItem (ShopItem shopItem)
        {
            if (shopItem == null)
                return;
        }
    }
}
