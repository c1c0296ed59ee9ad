/*
 * Holds one row for the friend screen, also used for guild members. It can be built from a full
 * server object, from a server object plus a bar type, or from loose values.
 * DGuildChar.GetFriendInfo uses the loose-value constructor, so rows made that way carry no seq,
 * guild name or unlock time.
 */
using Script.Data.Enum;
using Script.GameSystem.Job;
using Script.UI.MessageBox;

using Sfs2X.Entities.Data;


/// <summary>
/// 친구 화면에서 쓰임. 길드원도 해당 클래스 사용 중...
/// </summary>
public class DFriendInfo
{
    public int    seq                 ;
    public int    fuid                ;     
    public int    fcid                ;     
    public string name                ;    
    public byte   job                 ;     
    public short  level               ;    
    public string guild_name          ;     
    public string img_url             ;     
    public byte   connect             ;     
    public long   login_dt            ;     
    public long   fp_unlock_datetime  ;     

    public DFriendInfo(ISFSObject obj)
    {
        // Key "0" is the row sequence; keys "1" to "10" follow in field order.
        seq                = SFSObjectUtil.GetInt   (obj, "0"); 
        fuid               = SFSObjectUtil.GetInt   (obj, "1"); 
        fcid               = SFSObjectUtil.GetInt   (obj, "2"); 
        name               = SFSObjectUtil.GetString(obj, "3"); 
        job                = SFSObjectUtil.GetByte  (obj, "4"); 
        level              = SFSObjectUtil.GetShort (obj, "5"); 
        guild_name         = SFSObjectUtil.GetString(obj, "6"); 
        img_url            = SFSObjectUtil.GetString(obj, "7"); 
        connect            = SFSObjectUtil.GetByte  (obj, "8"); 
        login_dt           = SFSObjectUtil.GetLong  (obj, "9"); 
        fp_unlock_datetime = SFSObjectUtil.GetLong  (obj, "10"); 
    }

    /// <summary>
    /// Runs the object constructor first, then records the bar type. The other constructors leave
    /// mBarType at the enum's default value.
    /// </summary>
    public DFriendInfo(ISFSObject obj, E_FriendUIBarType barType) : this(obj)
    { mBarType = barType; }
    
    /// <summary>
    /// seq, guild_name and fp_unlock_datetime are not set here and keep 0 or null.
    /// </summary>
    public DFriendInfo(int fuid, int fcid, string name, byte job, short level, string imgUrl, byte connect, long login_dt)
    {
        this.fuid      = fuid;
        this.fcid      = fcid;
        this.name      = name;
        this.job       = job;
        this.level     = level;
        this.login_dt  = login_dt;
        this.img_url   = imgUrl;
        this.connect   = connect;
    }

    public E_FriendUIBarType mBarType
    { get; private set; }
}
