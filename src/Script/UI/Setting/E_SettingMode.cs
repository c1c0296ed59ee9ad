/*
 * Settings screen modes: Account 0, Option 1, Coupon 2.
 */
namespace Script.UI.Setting
{
    public enum E_SettingMode
    {
        Account=0,
        Option,
        Coupon,
    }
}
