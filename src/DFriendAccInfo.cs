/*
 * Holds a friend's account summary read from keys "1" to "9" of a server object. It includes the
 * guild name, profile image URL, an unlock time and a cash flag, and every field is read-only
 * after construction.
 */
using Sfs2X.Entities.Data;


public class DFriendAccInfo
{
    public readonly int    fuid;            
    public readonly int    fcid;           
    public readonly string name;           
    public readonly byte   job;            
    public readonly short  level;          
    public readonly string guild_name;     
    public readonly string img_url;        
    public readonly long   unlock_dt;      
    public readonly byte need_cash;        

    public DFriendAccInfo(ISFSObject obj)
    {
        fuid       = SFSObjectUtil.GetInt   (obj, "1"); 
        fcid       = SFSObjectUtil.GetInt   (obj, "2"); 
        name       = SFSObjectUtil.GetString(obj, "3");            
        job        = SFSObjectUtil.GetByte  (obj, "4"); 
        level      = SFSObjectUtil.GetShort (obj, "5"); 
        guild_name = SFSObjectUtil.GetString(obj, "6"); 
        img_url    = SFSObjectUtil.GetString(obj, "7"); 
        unlock_dt  = SFSObjectUtil.GetLong  (obj, "8");
        need_cash = SFSObjectUtil.GetByte(obj, "9");
    }
    /// <summary>
    /// Only the name is included in the text.
    /// </summary>
    public override string ToString()
    {
        return "Name = " + name;
    }
}
