/*
 * Stores the player's quest progress: the furthest cleared main quest per mode, the last quest
 * played, the daily-dungeon mode, three daily buff flags and per-chapter time circle results.
 * Values are read from numbered SFS keys. They are then kept current locally through UpdateQuestID
 * and UseBuff and cleared by the reset methods. Time circle lists are indexed by chapter minus
 * one.
 */
using System;
using Sfs2X.Entities.Data;
using Script.Data.Enum;
using Script.Data.Quest;
using Script.Data.Manager;
using System.Collections.Generic;

public class DCharQuestInfo
{
    public int finish_easy_quest_id { get; private set; }
    public int finish_hard_quest_id { get; private set; }
    public byte finish_daily_quest_mode { get; private set; }
    public int last_quest_id { get; private set; }
    public Boolean daily_buff_attack { get; private set; }
    public Boolean daily_buff_defense { get; private set; }
    public Boolean daily_buff_health { get; private set; }

	public List<Boolean> time_circle_clear;
	public List<byte> time_circle_count;

    public DCharQuestInfo()
    {
        /** 기본 생성자 */
    }

    public DCharQuestInfo(ISFSObject obj)
    {
        finish_easy_quest_id = SFSObjectUtil.GetInt(obj, "1");
        finish_hard_quest_id = SFSObjectUtil.GetInt(obj, "2");
        finish_daily_quest_mode = SFSObjectUtil.GetByte(obj, "3");
        last_quest_id = SFSObjectUtil.GetInt(obj, "4");
        // Each buff flag is true when its byte is 0, and ResetBuff sets all three back to true.
        daily_buff_attack = SFSObjectUtil.GetByte(obj, "5") == 0;
        daily_buff_defense = SFSObjectUtil.GetByte(obj, "6") == 0;
        daily_buff_health = SFSObjectUtil.GetByte(obj, "7") == 0;

		// Key 9 holds the counts and key 8 the clear flags, where only a value of 1 means cleared.
		time_circle_count = new List<byte>(SFSObjectUtil.GetByteArray(obj, "9").Bytes);

		time_circle_clear = new List<bool>();
		foreach (byte value in SFSObjectUtil.GetByteArray(obj, "8").Bytes)
		{
			time_circle_clear.Add(value == 1);
		}
    }

    public void UpdateQuestID(QuestData questData)
    {
        if(questData == null)
        {
            Constants.LogError("Quest is Null");
            return;
        }

        // last_quest_id is always recorded, while the finished ids below only move forward.
        last_quest_id = questData.quest_id;
        if (questData.DungeonType == QuestDungeonType.MAIN)
        {
            // Mode2 compares against the hard progress, and every other mode against the easy
            // progress.
            int finishQuestId = questData.quest_mode != E_QuestMode.Mode2 ? finish_easy_quest_id : finish_hard_quest_id;
            
            QuestData finishQuestData = QuestDataManager.Instance == null ? null : QuestDataManager.Instance.GetQuest(finishQuestId);
            if(finishQuestData != null)
            {
                // Older clears are ignored. With progress at chapter 2 stage 5, clearing chapter 2
                // stage 3 changes nothing, while chapter 3 stage 1 advances it. If the stored id
                // has no quest data, the new id is taken.
                if (finishQuestData.chapt_no > questData.chapt_no)
                    return;
                else if (finishQuestData.chapt_no == questData.chapt_no && finishQuestData.stage_no > questData.stage_no)
                    return;
            }

            switch (questData.quest_mode)
            {
    	    	case E_QuestMode.Mode1: finish_easy_quest_id = questData.quest_id; break;
    	    	case E_QuestMode.Mode2: finish_hard_quest_id = questData.quest_id; break;

                default:
                    Constants.LogError("해당 mode 작업 필요 : mode =", questData.quest_mode); break;
            }
        }
        else if (questData.DungeonType == QuestDungeonType.DAY_DUNGEON)
        {
            finish_daily_quest_mode = (byte)questData.quest_mode;
        }
    }

    public void UseBuff(E_StageBuffType buffType)
    {
		// Buff types are flags, so Buff1 | Buff3 consumes attack and health in one call.
		if ((buffType & E_StageBuffType.Buff1) != 0) { daily_buff_attack = false; }
		if ((buffType & E_StageBuffType.Buff2) != 0) { daily_buff_defense = false; }
		if ((buffType & E_StageBuffType.Buff3) != 0) { daily_buff_health = false; }
    }

    public void ResetBuff()
    {
        daily_buff_attack = true;
        daily_buff_defense = true;
        daily_buff_health = true;
    }

	public void ResetTimeCircile()
	{
		// Loops over the clear list's length and indexes the count list too, so the count list
		// must be at least as long.
		for(int index = 0; index < time_circle_clear.Count; ++index)
		{
			time_circle_clear[index] = false;
			time_circle_count[index] = 0;
		}
	}

	public bool IsClearTimeCircle(int chapter)
	{
		// A chapter above the list length returns false without indexing.
		return time_circle_clear.Count >= chapter && time_circle_clear[chapter - 1];
	}

	public int TimeCircleCount(int chapter)
	{
		if (time_circle_count.Count >= chapter) 
		{
			int result = time_circle_count[chapter - 1];
			// Counts are capped at 10, so a stored 14 reads as 10; chapters beyond the list return
			// 0.
			if(result >= 10)
			{
				result = 10;
			}
			return result; 
		}
		return 0;
	}
}
