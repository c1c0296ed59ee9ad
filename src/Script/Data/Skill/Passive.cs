/*
 * Passive skill definition: a party flag set when the data row's party value is 1, and one upgrade
 * description registered under PASSIVE_SKILL_LEVEL.
 */
using Script.Data.DNData;
using Script.Data.Enum;

namespace Script.Data.Skill
{
    public class Passive : Skill
    {
        #region Variables
        public readonly bool IsParty = false;
        #endregion

        #region Constructors
        public Passive(SkillDataHelper data)
            : base(data)
        {
            IsParty = data.party == 1;
            _addUpgradeNameID(SkillUpgradeType.PASSIVE_SKILL_LEVEL, data.upgrade1_desc_id);
        }
        #endregion
    }
}//end of namespace Script.Data.Skill
