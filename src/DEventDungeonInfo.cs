/*
 * Stores an event dungeon's sequence number, start and end times and stage, read from keys "1" to
 * "4" of a server object.
 */
using Sfs2X.Entities.Data;

public class DEventDungeonInfo
{
    public int event_seq;
    public long start_dt;
    public long end_dt;      
    public byte event_stage;    

    public DEventDungeonInfo(ISFSObject obj)
    {
        event_seq = SFSObjectUtil.GetInt(obj, "1");
        start_dt = SFSObjectUtil.GetLong(obj, "2");
        end_dt = SFSObjectUtil.GetLong(obj, "3");
        event_stage = SFSObjectUtil.GetByte(obj, "4");
    }
}
