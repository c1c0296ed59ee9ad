/*
 * Holds a LINE friend merged with any game character they own. Keys "1" to "3" give the display
 * name, mid and picture URL, and the remaining keys describe the character.
 */
using Sfs2X.Entities.Data;

using Script.GameSystem.Job;
using Script.UI.Title;


public class DLineFriendInfo
{
    public string displayName;
    public readonly string mid;
    public string pictureUrl;
    public readonly int uid;                    
    public readonly int cid;                    
    public readonly string name;                
    public readonly byte job;                   
    public readonly byte gender;                
    public readonly short level;                
    public readonly byte league_grade;          
    public readonly int score;                  
    public readonly int ranking;                

    public DLineFriendInfo(ISFSObject obj)
    {
        displayName = obj.GetUtfString("1");
        mid = obj.GetUtfString("2");
        pictureUrl = obj.GetUtfString("3");
        // Key "4" marks that character ids are present, and key "5" is then read with it. Without
        // key "4", uid and cid are both -1.
        if (obj.ContainsKey("4"))
        {
            uid = obj.GetInt("4");
            cid = obj.GetInt("5");
        }
        else
        {
            uid = -1;
            cid = -1;
        }
        name = SFSObjectUtil.GetString(obj, "6");
        job = SFSObjectUtil.GetByte(obj, "7");
        gender = SFSObjectUtil.GetByte(obj, "8");
        level = SFSObjectUtil.GetShort(obj, "9");
        league_grade = SFSObjectUtil.GetByte(obj, "10");
        score = SFSObjectUtil.GetInt(obj, "11");
        ranking = SFSObjectUtil.GetInt(obj, "12");
        fp_unlock_datetime = SFSObjectUtil.GetLong(obj, "13");
    }

    /// <summary>
    /// Unlike the other character fields, this value can be changed after construction.
    /// </summary>
    public long fp_unlock_datetime
    { get; set; }
}
