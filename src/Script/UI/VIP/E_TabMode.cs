/*
 * VIP screen modes: MyLevel 0, Shop 1.
 */
namespace Script.UI.VIP
{
    public enum E_TabMode
    {
        MyLevel = 0,
        Shop = 1,
    }
}
