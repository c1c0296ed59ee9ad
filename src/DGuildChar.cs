/*
 * Parses one guild member row from keys "1" to "11" and offers two derived views. One is the
 * points given, and the other is a DFriendInfo, so guild members can reuse friend UI rows.
 */
using Sfs2X.Entities.Data;

/// <summary>
/// 길드원 UI 리스트에 표시되는 길드원 정보를 담은 클래스.
/// </summary>
public class DGuildChar
{
    public string img_url                ;    
    public int uid                       ;    
    public int cid                      ;    
    public string name                   ;    
    public byte job                      ;    
    public byte level                    ;    
    public byte guild_position           ;    
    public int guild_total_point         ;    
    public int guild_remain_point        ;    
    public long login_dt                 ;    
    public byte connect                  ;

    public DGuildChar(ISFSObject obj)
    {
        img_url              = SFSObjectUtil.GetString(obj, "1");  
        uid                  = SFSObjectUtil.GetInt   (obj, "2");
        cid                  = SFSObjectUtil.GetInt   (obj, "3");
        name                 = SFSObjectUtil.GetString(obj, "4");  
        job                  = SFSObjectUtil.GetByte  (obj, "5");  
        level                = SFSObjectUtil.GetByte  (obj, "6");  
        guild_position       = SFSObjectUtil.GetByte  (obj, "7");  
        guild_total_point    = SFSObjectUtil.GetInt   (obj, "8");  
        guild_remain_point   = SFSObjectUtil.GetInt   (obj, "9");  
        login_dt             = SFSObjectUtil.GetLong  (obj, "10");  
        connect              = SFSObjectUtil.GetByte  (obj, "11");
    }

    // 받은 포인트를 리턴
    public int GetGivePoint()
    {
        // Example: a total of 120 with 45 remaining gives 75.
        return guild_total_point - guild_remain_point;
    }

    public DFriendInfo GetFriendInfo()
    {
        // uid and cid become the friend's fuid and fcid, and the byte level widens to short. seq,
        // guild name and unlock time are left unset in the result.
        return new DFriendInfo(uid, cid, name, job, level, img_url, connect, login_dt);
    }
}
