namespace Script.UI.DecomposeShop
{
    /// <summary>
    /// Display mode of a slot, passed as the option value of a DGiftObject: NORMAL shows no option.
    /// </summary>
    public enum E_Mode
    {
        NORMAL = 0,
    }
}
