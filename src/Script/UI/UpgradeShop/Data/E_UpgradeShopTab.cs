/*
 * Upgrade shop tabs: ItemUpgrade 0, StoneUpgrade 1.
 */
namespace Script.UI.UpgradeShop.Data
{
    public enum E_UpgradeShopTab
    {
        ItemUpgrade = 0,
        StoneUpgrade,
    }
}
