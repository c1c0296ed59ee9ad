/*
 * Holds one guild skill's state for a guild: its type, level, accumulated experience points and
 * value, read from keys "1" to "5" of a server object.
 */
using Sfs2X.Entities.Data;


public class DGuildSkill
{
    public int guild_id           ;
    public byte guild_skill_type  ;
    public byte guild_skill_level ;
    public int guild_skill_exppoint;
    public int guild_skill_value;

    public DGuildSkill(ISFSObject obj)
    {
        guild_id                = SFSObjectUtil.GetInt   (obj, "1");
        guild_skill_type        = SFSObjectUtil.GetByte  (obj, "2");
        guild_skill_level       = SFSObjectUtil.GetByte  (obj, "3");
        guild_skill_exppoint    = SFSObjectUtil.GetInt   (obj, "4");
        guild_skill_value       = SFSObjectUtil.GetInt   (obj, "5");
    }
}
