/*
 * Holds a character's battle profile (identity, appearance, equipped items, skill levels, AI
 * sectors, season) and serves it through IUserinfo and IUserInfo_Skill. It is built from a server
 * object with numbered keys, or from the local player's saved data via NewInstanceWithMyChar, or
 * empty and then filled through AddItem, AddPet and AddEquipSkill. The active skill list and the
 * passive total are recomputed on every read from char_skill_levels and the four skill slot ids,
 * so later changes to those fields show up immediately.
 */
using System.Collections.Generic;
using Script.Data.Enum;
using Script.GameSystem.Job;
using Sfs2X.Entities.Data;
using Script.Data.Skill;
using Script.GameSystem.Manager;

public class DCharBattleInfo : IUserInfo_Skill,IUserinfo
{
    public int uid;
    public int cid;
    public string name;
    public byte job;
    public byte gender;
    public short level;
    public int face;
    public int hair;
    public byte hair_color;
    public int skill_id1;
    public int skill_id2;
    public int skill_id3;
    public int skill_id4;
    public byte attack_level;
    public byte defense_level;
    public byte ai_sector1;
    public byte ai_sector2;
    public byte ai_sector3;
    public short season_no;
    public int season_set_id;
    public byte is_trialtower_char;
    public int CharIndex;
    private readonly int petVarCount = 11;
    /// <summary>
    /// Keyed by equipment slot, so one item per slot. Dictionary.Add throws when a second item
    /// targets a filled slot, both in the constructor and in the Add methods.
    /// </summary>
    public Dictionary<ItemPos, DCharItem> char_items = new Dictionary<ItemPos, DCharItem>();
    public List<DCharSkillLevel> char_skill_levels = new List<DCharSkillLevel>();
    public string profileURL;  // 투기장 프로필 썸네일 URL

    public DCharBattleInfo()
    {
    }

    public DCharBattleInfo(ISFSObject obj)
    {
        // Scalars come from keys "1" to "13" and "16" to "21"; key "14" holds the item array and
        // key "15" the skill-level array.
        uid = SFSObjectUtil.GetInt(obj, "1");
        cid = SFSObjectUtil.GetInt(obj, "2");
        name = SFSObjectUtil.GetString(obj, "3");
        job = SFSObjectUtil.GetByte(obj, "4");
        gender = SFSObjectUtil.GetByte(obj, "5");
        level = SFSObjectUtil.GetShort(obj, "6");
        face = SFSObjectUtil.GetInt(obj, "7");
        hair = SFSObjectUtil.GetInt(obj, "8");
        hair_color = SFSObjectUtil.GetByte(obj, "9");
        skill_id1 = SFSObjectUtil.GetInt(obj, "10");
        skill_id2 = SFSObjectUtil.GetInt(obj, "11");
        skill_id3 = SFSObjectUtil.GetInt(obj, "12");
        skill_id4 = SFSObjectUtil.GetInt(obj, "13");

        // Items whose mItem resolves to null are logged with cid and item_id and skipped rather
        // than stored.
        if (obj.ContainsKey("14"))
        {
            ISFSArray array = obj.GetSFSArray("14");

            for (int i = 0; i < array.Count; i++)
            {
                // Each item is built with gender, which must already have been read from key "5"
                // above.
                DCharItem item = new DCharItem(array.GetSFSObject(i),gender);

                if (item.mItem == null)
                {
                    Constants.LogError("Item is Null : cid = ", cid, ", item_id = ", item.item_id);
                    continue;
                }

                char_items.Add(item.item_pos, item);
            }
        }

        if (obj.ContainsKey("15"))
        {
            ISFSArray array2 = obj.GetSFSArray("15");

            for (int i = 0; i < array2.Count; i++)
            {
                // Skill levels are stored as received; filtering happens later in the skill
                // properties.
                char_skill_levels.Add(new DCharSkillLevel(array2.GetSFSObject(i)));
            }
        }

        is_trialtower_char = SFSObjectUtil.GetByte(obj, "16");
        ai_sector1 = SFSObjectUtil.GetByte(obj, "17");
        ai_sector2 = SFSObjectUtil.GetByte(obj, "18");
        ai_sector3 = SFSObjectUtil.GetByte(obj, "19");
        season_no = SFSObjectUtil.GetShort(obj, "20");
        season_set_id = SFSObjectUtil.GetInt(obj, "21");
    }

    public static DCharBattleInfo NewInstanceWithMyChar()
    {
        // Only identity, appearance, guild name and equipment are copied. Skill ids, skill levels,
        // AI sectors and season stay at their defaults until set separately.
        DCharBattleInfo charBattleInfo = new DCharBattleInfo();
        charBattleInfo.uid = SaveDataManager.Instance.SaveData.UserID;
        charBattleInfo.cid = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID;
        charBattleInfo.name = SaveDataManager.Instance.m_PlayerName;
        charBattleInfo.job = (byte)CharacterManager.Instance.CharacterJob.e_Job;
        charBattleInfo.gender = (byte)SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gender;
        charBattleInfo.level = (byte)SaveDataManager.Instance.m_PlayerLevel;
        charBattleInfo.face = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Face;
        charBattleInfo.hair = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Hair;
        charBattleInfo.hair_color = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.HairColor;
        charBattleInfo.GuildName = GuildManager.Instance.GuildName;
        charBattleInfo.CharIndex = 0;   // 0 == 가짜 유령 플레이어
        // The copy constructor makes a separate dictionary, so adding items here leaves the
        // inventory's dictionary unchanged.
        charBattleInfo.char_items = new Dictionary<ItemPos, DCharItem>(InventoryManager.Instance.EquipItemDic);

        return charBattleInfo;
    }

    public string GuildName { get; set; }

    private byte getSector1(int weapon, byte job)
    {
        return 1;
    }

    private byte getSector2(byte ranking)
    {
        // Ranking 0 gives a value from NGUITools.RandomRange(0, 9); other rankings map to (ranking
        // - 1) % 10. For example, 1 gives 0, 10 gives 9 and 23 gives 2.
        return (byte)(ranking == 0 ? NGUITools.RandomRange(0, 9) : (ranking - 1) % 10);
    }

    private byte getSector3(int weapon)
    {
        return 1;
    }

    public int UserID { get { return uid; } }
    public int CharacterID { get { return cid; } }

    public string CharacterName
    {
        get { return name; }
    }

    public BaseJob.E_Job CharacterJob
    {
        // The stored byte is converted through Constants.ToEnum on every read.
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
            // Returns the live dictionary, so caller changes alter this object.
            return char_items;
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
    /// Always 0; no expiry value is read into this type.
    /// </summary>
    public long SeasonExpireDT { get { return 0; } }

    public List<ActiveSkillInfoData> EquipActiveSkillList
    {
        get
        {
            // The four slot ids are passed in slot order along with the skill levels, so equipped
            // slots are matched against what this character has learned.
            return UserInfoHelper.GetActiveSkillList(char_skill_levels, new int[] { skill_id1, skill_id2, skill_id3, skill_id4 });
        }
    }

    public SkillInfoData TotalPassiveSkillData
    {
        get
        {
            // Starts from an empty SkillInfoData and adds only passive entries with
            // SkillInfoData's + operator. Entries that convert to null are skipped, and with no
            // skill levels the starting instance is returned.
            var sum = SkillInfoData.NewInstance(0);

            for (int i = 0; i < char_skill_levels.Count; i++)
            {
                var skillInfoData = char_skill_levels[i].ToSkillInfoData();

                if (skillInfoData == null)
                {
                    continue;
                }
                else if (skillInfoData is PassiveSkillInfoData)
                {
                    sum += skillInfoData;
                }
            }
            
            return sum;
        }
    }

    /// <summary>
    /// 인벤에 아이템 추가함
    /// </summary>
    public void AddItem(DCharItem item)
    {
        // An item whose mItem is null is silently ignored.
        if (item.mItem == null)
        {
            return;
        }
        char_items.Add(item.item_pos, item);
    }

    public void AddItem(int itemCode)
    {
        // Uses CharacterGender, so gender must be set first. The slot key comes from the item
        // type's mItemPos, not from item.item_pos.
        var item = new DCharItem(itemCode, CharacterGender, false);
        if (item.mItem == null)
        {
            return;
        }
        char_items.Add(item.mItem.item_type.mItemPos, item);
    }

    public void AddPet(int itemCode)
    {
        // Built with ItemPos.PET instead of a gender; the key still comes from the item type.
        var pet = new DCharItem(itemCode, ItemPos.PET, false);
        if (pet.mItem == null)
        {
            return;
        }
        char_items.Add(pet.mItem.item_type.mItemPos, pet);
    }

    public void AddEquipSkill(int skill_id1, int skill_id2, int skill_id3, int skill_id4)
    {
        // This overwrites all four slots; the next EquipActiveSkillList read picks them up.
        this.skill_id1 = skill_id1;
        this.skill_id2 = skill_id2;
        this.skill_id3 = skill_id3;
        this.skill_id4 = skill_id4;
    }
}
