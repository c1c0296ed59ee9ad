/*
 * Tooltip kinds, numbered 0 to 4 with Auto as the default.
 */
namespace Script.UI.ToolTip
{
    public enum E_ToolTipType
    {
        Auto = 0,
        UnSealedItemInfo,
        SealedItemInfo,
        SetOptionInfo,
        UsableItemInfo,
    }
}
