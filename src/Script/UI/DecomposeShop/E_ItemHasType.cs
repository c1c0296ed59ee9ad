namespace Script.UI.DecomposeShop
{
    /// <summary>
    /// Whether a slot shows an item the player holds. It is passed as the gift type of a
    /// DGiftObject, so HAVE has the number of E_GiftType.ITEM and the slot shows the item.
    /// </summary>
    public enum E_ItemHasType
    {
        HAVE = 1,
    }
}
