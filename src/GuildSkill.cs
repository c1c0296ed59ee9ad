/*
 * Holds one guild skill's type, level and experience, and turns its raw value into one percentage
 * bonus. The experience methods share one per-level cost formula, and + merges bonuses from skills
 * of different types into one object.
 */
using UnityEngine;

// 길드 스킬 정보와 사용자 레벨 정보 
public class GuildSkill
{
    public int GuildID { get; private set; }
    public E_GuildSkillType e_GuildSkillType { get; private set; }
    public int SkillLevel { get; private set; }
    public int SkillExp { get; private set; }
    public float IncATKPer;
    public float IncDEFPer;
    public float IncHPPer;

    public enum E_GuildSkillType
    {
        ATK_PER = 0,
        DEF_PER = 1,
        HP_PER = 2
    }

    public GuildSkill()
    {

    }

    /// <summary>
    /// Only the bonus field that matches the skill type is set; the other two stay 0.
    /// </summary>
    public GuildSkill(DGuildSkill dGuildSkill)
    {
        GuildID = dGuildSkill.guild_id;
        e_GuildSkillType = dGuildSkill.guild_skill_type.ToEnum<E_GuildSkillType>();
        SkillLevel = dGuildSkill.guild_skill_level;
        SkillExp = dGuildSkill.guild_skill_exppoint;

        // The raw value is in thousandths, so 150 becomes 0.15.
        float fIncValue = dGuildSkill.guild_skill_value * 0.001f;

        switch(e_GuildSkillType)
        {
            case E_GuildSkillType.ATK_PER: IncATKPer = fIncValue; break;
            case E_GuildSkillType.DEF_PER: IncDEFPer = fIncValue; break;
            case E_GuildSkillType.HP_PER: IncHPPer = fIncValue; break;
        }
    }

    public GuildSkill(GuildSkill guildSkill)
    {
        GuildID = guildSkill.GuildID;
        e_GuildSkillType = guildSkill.e_GuildSkillType;
        SkillLevel = guildSkill.SkillLevel;
        SkillExp = guildSkill.SkillExp;
        IncATKPer = guildSkill.IncATKPer;
        IncDEFPer = guildSkill.IncDEFPer;
        IncHPPer = guildSkill.IncHPPer;
    }

    public string GetIconName()
    {
        switch(e_GuildSkillType)
        {
            case E_GuildSkillType.ATK_PER: return "SkiilAtk";
            case E_GuildSkillType.DEF_PER: return "SkillDef";
            case E_GuildSkillType.HP_PER: return "SkillHp";
        }

        return string.Empty;
    }

    public string GetSkillName()
    {
        return string.Empty;
    }

    public int GetNeedExp()
    {
        int level = SkillLevel + 1;
        // Returns the cost of level SkillLevel + 1. The integer math runs before the float store:
        // for SkillLevel 1, level 2 gives 2*14*500 = 14000, /3 = 4666, *20 = 93320, and rounding
        // up to a thousand gives 94000.
        float exp = (level * (10 + level * 2) * 500 / 3 * 20);
        exp = Mathf.CeilToInt(exp /= 1000) * 1000;

        if(SkillLevel == 10 && SkillLevel == 0)
            return 0;
        else
            return (int)exp;
    }

    /// <summary>
    /// Adds up the per-level cost for levels 1 through level by recursion, returning 0 at or below
    /// zero; level 2 gives 94000 + 40000 = 134000.
    /// </summary>
    private int getNeedExp(int level)
    {
        if(level <= 0)
            return 0;

        float exp = (level * (10 + level * 2) * 500 / 3 * 20);
        exp = Mathf.CeilToInt(exp /= 1000) * 1000;

        return (int)exp + getNeedExp(--level);
    }

    /// <summary>
    /// Experience earned inside the current level: SkillExp minus the summed cost of levels 1
    /// through SkillLevel.
    /// </summary>
    public int GetExp()
    {
        return SkillExp - getNeedExp(SkillLevel);
    }

    /// <summary>
    /// The result keeps e1's ID, type, level and experience, and sums each of the three
    /// percentages.
    /// </summary>
    public static GuildSkill operator +(GuildSkill e1, GuildSkill e2)
    {
        GuildSkill adder = new GuildSkill(e1);
        adder.IncATKPer = e1.IncATKPer + e2.IncATKPer;
        adder.IncDEFPer = e1.IncDEFPer + e2.IncDEFPer;
        adder.IncHPPer = e1.IncHPPer + e2.IncHPPer;
        return adder;
    }
}
