/*
 * Holds one skill's levels as read from a server object and converts them into the matching UI
 * info type by looking up the skill definition by id.
 */
using Sfs2X.Entities.Data;

using Script.Data.Manager;
using Script.Data.Skill;

public class DCharSkillLevel
{
    public readonly int skill_id      ;
    public readonly byte scope_level  ;
    public readonly byte mp_level     ;
    public readonly byte skill_level  ;

    public DCharSkillLevel(ISFSObject obj)
    {
        skill_id     = SFSObjectUtil.GetInt (obj, "1");     
        scope_level  = SFSObjectUtil.GetByte(obj, "2");    
        mp_level     = SFSObjectUtil.GetByte(obj, "3");    
        skill_level  = SFSObjectUtil.GetByte(obj, "4");   
    }

    /// <summary>
    /// Creates an entry with only the skill id set; the three level bytes stay 0.
    /// </summary>
    public DCharSkillLevel(int _skillId)
    {
        skill_id = _skillId;
    }

    /// <summary>
    /// Returns ActiveSkillInfoData or PassiveSkillInfoData depending on the runtime type of the
    /// looked-up skill. Returns null when the id is unknown or the skill is neither type.
    /// </summary>
    public SkillInfoData ToSkillInfoData()
    {
        Skill skill = SkillDataManager.Instance.GetSkill(skill_id);

        if (skill == null)
            return null;

        if (skill is Active)
            return new ActiveSkillInfoData(this);

        if (skill is Passive)
            return new PassiveSkillInfoData(this);

        return null;
    }
}
