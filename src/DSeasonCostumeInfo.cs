/*
 * Describes one season costume sale: season number, sale start and end times, validity in days and
 * set id, read from keys "1" to "5" of a server object.
 */
using Sfs2X.Entities.Data;

public class DSeasonCostumeInfo
{
    public readonly short season_no     ;     
    public readonly long sale_start_dt  ;    
    public readonly long sale_end_dt    ;    
    public readonly int valid_days      ;     
    public readonly int set_id          ;

    public DSeasonCostumeInfo(ISFSObject obj)
    {
        season_no       = SFSObjectUtil.GetShort(obj, "1");
        sale_start_dt   = SFSObjectUtil.GetLong (obj, "2");
        sale_end_dt     = SFSObjectUtil.GetLong (obj, "3");
        valid_days      = SFSObjectUtil.GetInt  (obj, "4");
        set_id          = SFSObjectUtil.GetInt  (obj, "5");
    }
}
