/*
 * Holds one character's event dungeon progress: free-join flag, five sub-quest clear flags and a
 * reward number, read from server keys "1" to "9". SetData overwrites every field each time it
 * runs. IsClearMission maps a mission number to its flag. CurrentQuestData is a client-side slot
 * that ClearCurrentQuestData resets to null.
 */
using Script.Data.Quest;
using Sfs2X.Entities.Data;

public class DCharEventDungeon
{
    public int cid;
    public int event_seq;
    public byte free_join;
    public byte squest1_clear;
    public byte squest2_clear;
    public byte squest3_clear;
    public byte squest4_clear;
    public byte squest5_clear;
    public byte reward_squest_no;

    public DCharEventDungeon()
    {

    }

    public void SetData(ISFSObject obj)
    {
        cid = SFSObjectUtil.GetInt(obj, "1");
        event_seq = SFSObjectUtil.GetInt(obj, "2");
        free_join = SFSObjectUtil.GetByte(obj, "3");
        squest1_clear = SFSObjectUtil.GetByte(obj, "4");
        squest2_clear = SFSObjectUtil.GetByte(obj, "5");
        squest3_clear = SFSObjectUtil.GetByte(obj, "6");
        squest4_clear = SFSObjectUtil.GetByte(obj, "7");
        squest5_clear = SFSObjectUtil.GetByte(obj, "8");
        reward_squest_no = SFSObjectUtil.GetByte(obj, "9");
    }

    public bool IsClearMission(int missionNum)
    {
        // Only a flag value of exactly 1 counts as cleared. Mission numbers outside 1 to 5 return
        // false.
        switch(missionNum)
        {
            case 1:
                return squest1_clear == 1;
            case 2:
                return squest2_clear == 1;
            case 3:
                return squest3_clear == 1;
            case 4:
                return squest4_clear == 1;
            case 5:
                return squest5_clear == 1;

            default :
                return false;
        }
    }

    public QuestData CurrentQuestData { get; set; }
    public void ClearCurrentQuestData() { CurrentQuestData = null; }
}
