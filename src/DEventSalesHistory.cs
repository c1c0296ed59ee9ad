/*
 * Records how many times one sale entry, identified by seq, was purchased. The values are either
 * given directly or read from keys "1" and "2".
 */
using Sfs2X.Entities.Data;


public class DEventSalesHistory
{ 
    public readonly int seq;
    public readonly int num;

    public DEventSalesHistory(int seq, int num)
    { this.seq = seq; this.num = num; }

    public DEventSalesHistory(ISFSObject obj)
    {
        seq = SFSObjectUtil.GetInt(obj, "1");
        num = SFSObjectUtil.GetInt(obj, "2");
    }
}
