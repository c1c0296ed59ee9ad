/*
 * Costume preview tabs, implicitly numbered 0 to 3.
 */
namespace Script.UI.CostumePreview.Data
{
    public enum E_CostumePreviewTab
    {
        Weapon = 0,
        Helmet,
        Armor,
        Bag,
    }
}// namespace Script.UI.CostumePreview.Data
