/*
 * Describes one item on sale in an event, with its gift, price and purchase limit. It derives how
 * many more may be bought from PurchasedNum, which DEventSalesWrapper fills in from purchase
 * history.
 */
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

public class DEventSales
{
    public DEventSales(ISFSObject data, int version)
    {
        SetIndex = data.GetInt("0");
        Seq = data.GetInt("1");
        Contents = data.GetUtfString("2");
        // The gift is built from keys "3" to "6" and is always marked unsealed.
        GiftObject = new DGiftObject(false, data.GetByte("3"), data.GetInt("4"), data.GetByte("5"), data.GetShort("6"));
        PurchaseLimit = data.GetInt("7");
        IconType = data.GetInt("8");
        Price = data.GetInt("9");
        PaymentType = data.GetByte("10");
        Version = version;
    }

    public int SetIndex
    { get; set; }

    public int Seq
    { get; set; }

    public string Contents
    { get; set; }

    public DGiftObject GiftObject
    { get; set; }

    public int PurchaseLimit
    { get; set; }
    
    public int IconType
    { get; set; }

    public int Price
    { get; set; }

    public byte PaymentType
    { get; set; }

    public int PurchasedNum
    { get; set; }

    /// <summary>
    /// Example: a limit of 5 with 2 purchased gives 3 available; PurchaseAble is true only while
    /// this value is above 0.
    /// </summary>
    public int AvailableNum
    { get { return PurchaseLimit - PurchasedNum; } }
    
    public bool PurchaseAble
    { get { return AvailableNum > 0; } }

    public int Version
    { get; set; }
}
