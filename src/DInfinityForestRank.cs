/*
 * Holds one ranking row with the character id, name, job, rank and score. The job byte from key
 * "3" is converted to the BaseJob job enum on read; the other fields are stored as read.
 */
using Script.GameSystem.Job;
using Script.UI.Title;

using Sfs2X.Entities.Data;

public class DInfinityForestRank
{
    public readonly int cid                 ;   
    public readonly string name             ;   
    public readonly BaseJob.E_Job job       ;   
    public readonly int rank                ;   
    public readonly int score               ;   

    public DInfinityForestRank(ISFSObject obj)
    {
        cid       = SFSObjectUtil.GetInt   (obj, "1");
        name      = SFSObjectUtil.GetString(obj, "2");
        job       = Constants.ToEnum<BaseJob.E_Job>(SFSObjectUtil.GetByte(obj, "3"));
        rank      = SFSObjectUtil.GetInt   (obj, "4");
        score     = SFSObjectUtil.GetInt   (obj, "5");
    }
}
