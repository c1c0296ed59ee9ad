/*
 * Holds a snapshot of the player's own character, read once from server keys "1" to "31" into
 * readonly fields. UpdateHelper pushes that snapshot into the save data and into the inventory,
 * skill, guild, action point and quest managers. The IUserinfo properties mix snapshot values
 * (name, level, appearance, season) with live manager state (user id, equipment, skills).
 */
using Script.Data.Enum;
using Script.GameSystem.Job;
using Script.GameSystem.Manager;
using Sfs2X.Entities.Data;
using System.Collections.Generic;
using Script.Data.Skill;
using Script.Data;

public class DCharInfo : IUserInfo_Skill,IUserinfo
{
    /// <summary>
    /// These fields are assigned only in the constructor; profileURL is the only field that can
    /// change afterwards.
    /// </summary>
    private readonly int cid;
    private readonly string name;
    private readonly byte job;
    private readonly byte gender;
    private readonly short level;
    private readonly int exppoint;
    private readonly int money;
    private readonly byte inven_count;
    private readonly int inven_remain_milli;
    private readonly int skill_point;
    private readonly short skill_point_buy;
    private readonly int honor_point;
    private readonly int action_point;
    private readonly long action_dt;
    private readonly int battle_point;
    private readonly long battle_dt;
    private readonly int face;
    private readonly int hair;
    private readonly byte hair_color;
    private readonly int skill_id1;
    private readonly int skill_id2;
    private readonly int skill_id3;
    private readonly int skill_id4;
    private readonly int guild_id;
    private readonly string guild_name;
    private readonly short season_no;
    private readonly int season_set_id;
    private readonly long season_expire_dt;
    private readonly int main_mission_id;
    private readonly short main_progress;
    private readonly byte main_comp_type;
    public string profileURL;  // 투기장 프로필 썸네일 URL
    public DCharInfo(ISFSObject obj)
    {
        // Keys "1" to "31" follow the field declaration order one to one.
        cid = SFSObjectUtil.GetInt(obj, "1");
        name = SFSObjectUtil.GetString(obj, "2");
        job = SFSObjectUtil.GetByte(obj, "3");
        gender = SFSObjectUtil.GetByte(obj, "4");
        level = SFSObjectUtil.GetShort(obj, "5");
        exppoint = SFSObjectUtil.GetInt(obj, "6");
        money = SFSObjectUtil.GetInt(obj, "7");
        inven_count = SFSObjectUtil.GetByte(obj, "8");
        inven_remain_milli = SFSObjectUtil.GetInt(obj, "9");
        skill_point = SFSObjectUtil.GetInt(obj, "10");
        skill_point_buy = SFSObjectUtil.GetShort(obj, "11");
        honor_point = SFSObjectUtil.GetInt(obj, "12");
        action_point = SFSObjectUtil.GetInt(obj, "13");
        action_dt = SFSObjectUtil.GetLong(obj, "14");
        battle_point = SFSObjectUtil.GetInt(obj, "15");
        battle_dt = SFSObjectUtil.GetLong(obj, "16");
        face = SFSObjectUtil.GetInt(obj, "17");
        hair = SFSObjectUtil.GetInt(obj, "18");
        hair_color = SFSObjectUtil.GetByte(obj, "19");
        skill_id1 = SFSObjectUtil.GetInt(obj, "20");
        skill_id2 = SFSObjectUtil.GetInt(obj, "21");
        skill_id3 = SFSObjectUtil.GetInt(obj, "22");
        skill_id4 = SFSObjectUtil.GetInt(obj, "23");
        guild_id = SFSObjectUtil.GetInt(obj, "24");
        guild_name = SFSObjectUtil.GetString(obj, "25");
        season_no = SFSObjectUtil.GetShort(obj, "26");
        season_set_id = SFSObjectUtil.GetInt(obj, "27");
        season_expire_dt = SFSObjectUtil.GetLong(obj, "28");
        main_mission_id = SFSObjectUtil.GetInt(obj, "29");
        main_progress = SFSObjectUtil.GetShort(obj, "30");
        main_comp_type = SFSObjectUtil.GetByte(obj, "31");
    }

    /// <summary>
    /// Building the object changes no shared state; nothing reaches the managers until UpdateHelper
    /// is called.
    /// </summary>
    public void UpdateHelper()
    {
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID = cid;
        // Spaces are removed for the saved name, so "Dark Knight" is stored as "DarkKnight".
        // CharacterName still returns the name unchanged.
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.UserName = name.Replace(" ",string.Empty);
        // Job is cast directly, while gender goes through Constants.ToEnum.
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Job = (BaseJob.E_Job) job;
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gender = Constants.ToEnum<BaseJob.E_Gender>(gender);
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Level = level;
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Exp = exppoint;
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold = money;
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.HonorPoint = honor_point;
        InventoryManager.Instance.InventoryCount = inven_count;
        // The inventory timer receives the remaining time in milliseconds as sent by the server.
        InventoryManager.Instance.SetInvenRemainTime(inven_remain_milli);

        SkillManager.Instance.SkillPoint = skill_point;
        SkillManager.Instance.SkillPointBuyCount = skill_point_buy;

        // The four skill ids are handed over as one array in slot order.
        SkillManager.Instance.SetEquipSkill(new int[] { skill_id1, skill_id2, skill_id3, skill_id4 });

        GuildManager.Instance.GuildID = guild_id;
        GuildManager.Instance.GuildName = guild_name;
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Face = face;
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Hair = hair;
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.HairColor = hair_color;

        ActionPointManager.Instance.ActionPoint = action_point;            //활동력
        ActionPointManager.Instance.ActionPointTime = action_dt;        //활동력 타임
        ActionPointManager.Instance.BattlePoint = battle_point;     //배틀 포인트
        ActionPointManager.Instance.BattlePointTime = battle_dt;        //배틀 포인트 타임

        // Main mission id, progress and completion type are passed together in one call.
        QuestManager.Instance.SetMainMissionInfo(main_mission_id, main_progress, main_comp_type);
    }

    /// <summary>
    /// The user id is not in the server object; it comes from the save data when the manager exists
    /// and is 0 otherwise.
    /// </summary>
    public int UserID { get { return SaveDataManager.IsManager ? SaveDataManager.Instance.SaveData.UserID : 0; } }
    public int CharacterID { get { return cid; } }

    public string CharacterName
    {
        get { return name; }
    }

    public BaseJob.E_Job CharacterJob
    {
        get { return Constants.ToEnum<BaseJob.E_Job>(job); }
    }

    public BaseJob.E_Gender CharacterGender
    {
        get { return Constants.ToEnum<BaseJob.E_Gender>(gender); }
    }

    public short CharacterLevel
    {
        get { return level; }
    }

    public string ProfileURL
    {
        get { return profileURL; ; }
    }

    public int Face { get { return face; } }
    public int Hair { get { return hair; } }
    public byte Hair_color { get { return hair_color; } }

    public Dictionary<ItemPos, DCharItem> EquipItemDic
    {
        get
        {
            // Returns a fresh copy of the inventory's equipment at call time, not at construction,
            // so edits to the result leave the inventory unchanged.
            return new Dictionary<ItemPos, DCharItem>(InventoryManager.Instance.EquipItemDic);
        }
    }

    public short SeasonNo
    {
        get
        {
            return season_no;
        }
    }

    public int SeasonSetID
    {
        get
        {
            return season_set_id;
        }
    }

    /// <summary>
    /// This is the expiry read from key "28".
    /// </summary>
    public long SeasonExpireDT
    {
        get
        {
            return season_expire_dt;
        }
    }

    public List<ActiveSkillInfoData> EquipActiveSkillList
    {
        get
        {
            // Taken live from SkillManager, so it reflects the last SetEquipSkill call, not the
            // skill id fields of this snapshot.
            return SkillManager.Instance.EquipActiveSkillLIst;
        }
    }

    public SkillInfoData TotalPassiveSkillData
    {
        get { return SkillManager.Instance.TotalPassiveSkillData; }
    }
}
