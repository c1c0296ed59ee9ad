/*
 * Carries one event buff's start and end times and its experience and gold rates, read from keys
 * "1" to "4" of a server object.
 */
using Sfs2X.Entities.Data;

public class DEventBuff
{
    public readonly long start_dt;          
    public readonly long end_dt;           
    public readonly int exp_rate; 
    public readonly int gold_rate; 

    public DEventBuff(ISFSObject obj)
    {
        start_dt = SFSObjectUtil.GetLong(obj, "1");
        end_dt = SFSObjectUtil.GetLong(obj, "2");
        exp_rate = SFSObjectUtil.GetInt(obj, "3");
        gold_rate = SFSObjectUtil.GetInt(obj, "4");
    }
}
