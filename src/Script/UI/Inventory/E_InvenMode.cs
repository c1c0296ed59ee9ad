/*
 * Inventory modes numbered 0 to 3, from Bag to Storage.
 */
namespace Script.UI.Inventory
{
    public enum E_InvenMode
    {
        Bag = 0,
        Costume,
        Pet,
        Storage,
    }
}
