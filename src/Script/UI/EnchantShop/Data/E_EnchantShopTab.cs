/*
 * Enchant shop tabs, with Enchant at 0 and Change at 1.
 */
namespace Script.UI.EnchantShop.Data
{
    public enum E_EnchantShopTab
    {
        Enchant = 0,
        Change,
    }
}
