/*
 * Extends IUserinfo with equipped active skills, a combined passive skill total, and season
 * number, set and expiry.
 */
using Script.Data.Skill;
using System.Collections.Generic;

public interface IUserInfo_Skill : IUserinfo
{
	List<ActiveSkillInfoData> EquipActiveSkillList { get; }

	SkillInfoData TotalPassiveSkillData { get; }

	short SeasonNo { get; }

	int SeasonSetID { get; }

	long SeasonExpireDT { get; }
}
