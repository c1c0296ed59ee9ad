/*
 * Holds one guild join request: its sequence number, the guild id, and the applicant's image URL,
 * name, job and level, read from keys "1" to "6".
 */
using Sfs2X.Entities.Data;

public class DGuildRequest
{
    public int seq;
    public int guild_id;
    public string img_url;
    public string name;
    public byte job;
    public byte level;

    public DGuildRequest(ISFSObject obj)
    {
        seq         = SFSObjectUtil.GetInt   (obj, "1"); 
        guild_id    = SFSObjectUtil.GetInt   (obj, "2"); 
        img_url     = SFSObjectUtil.GetString(obj, "3"); 
        name        = SFSObjectUtil.GetString(obj, "4"); 
        job         = SFSObjectUtil.GetByte  (obj, "5"); 
        level       = SFSObjectUtil.GetByte  (obj, "6"); 
    }
}
