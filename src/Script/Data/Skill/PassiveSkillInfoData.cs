/*
 * Pairs a character's skill level row with its Passive definition, looked up by SkillID. When
 * found, all three option slots are registered at the current skill level; when the manager or
 * definition is missing, the constructor returns with no options added.
 */
using Script.Data.Manager;

namespace Script.Data.Skill
{
    public class PassiveSkillInfoData : SkillInfoData
    {
        #region Variables
        public readonly Passive Skill = null;
        #endregion

        #region Constructors
        public PassiveSkillInfoData(DCharSkillLevel data) : base(data)
        {
            Skill = NonCreateSingleton<SkillDataManager>.Instance != null ? NonCreateSingleton<SkillDataManager>.Instance.GetSkill<Passive>(SkillID) : null;
            if (Skill == null) return;

            _addOptionHelper(Skill.option1, Skill.value1, Skill.plus1, skill_level);
            _addOptionHelper(Skill.option2, Skill.value2, Skill.plus2, skill_level);
            _addOptionHelper(Skill.option3, Skill.value3, Skill.plus3, skill_level);
        }
        #endregion
    }
}//end of namespace Script.Data.Skill
