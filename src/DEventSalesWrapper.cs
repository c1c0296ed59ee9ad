/*
 * Parses an event sale payload in which key "1" holds the event version, header and item list, and
 * key "2" holds purchase history. The history is merged into the items by matching their Seq.
 */
using Sfs2X.Entities.Data;

using System;
using System.Collections.Generic;

public class DEventSalesWrapper
{
    public DEventSalesWrapper(ISFSObject data)
    {
        ISFSObject eventData = data.GetSFSObject("1");
        ItemTable = new Dictionary<int, DEventSales>();

        Version = eventData.GetInt("0");
        // A negative version means no event. The constructor stops here with an empty ItemTable
        // and IsEnabled false, while Seq, Contents, StartTime and EndTime keep their defaults.
        if (Version < 0)
        {
            IsEnabled = false;
            return;
        }
        IsEnabled = true;

        ISFSObject eventContents = eventData.GetSFSObject("1");
        Seq = eventContents.GetInt("1");
        Contents = eventContents.GetUtfString("2");
        StartTime = eventContents.GetLong("3");
        EndTime = eventContents.GetLong("4");
        // Overwrites the true set above with the server's own flag, so IsEventActive needs both a
        // non-negative version and this flag.
        IsEnabled = eventContents.GetBool("5");

        ISFSArray itemArray = eventData.GetSFSArray("2");
        foreach (ISFSObject itemData in itemArray)
        {
            DEventSales temp = new DEventSales(itemData, Version);
            // Dictionary.Add throws if two items share a Seq.
            ItemTable.Add(temp.Seq, temp);
        }

        ISFSArray historyArray = data.GetSFSArray("2");
        foreach (ISFSObject historyData in historyArray)
        {
            // Each history entry sets PurchasedNum on the item with that seq. A seq missing from
            // ItemTable throws KeyNotFoundException.
            ItemTable[historyData.GetInt("1")].PurchasedNum = historyData.GetInt("2");
        }
    }

    public bool IsEventActive
    { get { return Version >= 0 && IsEnabled; } }

    public Dictionary<int, DEventSales> ItemTable
    { get; set; }

    /// <summary>
    /// Returns a new list copy on each call, in the dictionary's enumeration order.
    /// </summary>
    public List<DEventSales> ItemList
    { get { return new List<DEventSales>(ItemTable.Values); } }

    public int Seq
    { get; set; }

    public string Contents
    { get; set; }

    public long StartTime
    { get; set; }

    public long EndTime
    { get; set; }

    public bool IsEnabled
    { get; set; }

    public int Version
    { get; set; }
}
