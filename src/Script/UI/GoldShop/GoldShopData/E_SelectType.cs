/*
 * Selection modes, implicitly numbered 0 to 3 starting at Click.
 */
namespace Script.UI.GoldShop.GoldShopData
{
    public enum E_SelectType
    {
        Click = 0,
        Change,
        Toggle,
        AutoToggle,
    }
}// namespace Script.UI.GoldShop.GoldShopData
