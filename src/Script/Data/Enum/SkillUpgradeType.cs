/*
 * Enumerates the skill upgrade kinds as static instances keyed by byte, each carrying a skill
 * point requirement and a level cap; SkillInfoData.GetLevel maps both the attack and passive kinds
 * to the same skill_level.
 */
using EnhancedEnum;

namespace Script.Data.Enum
{
	public class SkillUpgradeType : EnumBaseType<SkillUpgradeType, byte, string>
	{
		public SkillUpgradeType( byte key, string value, byte sp, byte max )
			: base( key, value )
		{
			this.sp = sp;
			this.max = max;
		}

		/// <summary>
		/// Arguments are key, label, sp and max; e.g. scope needs 2 points and caps at 5.
		/// </summary>
		public static SkillUpgradeType SCOPE_LEVEL = new SkillUpgradeType( 1, "공격범위증가", 2, 5 );

		public static SkillUpgradeType MP_LEVEL = new SkillUpgradeType( 2, "마나소모감소", 1, 5 );

		public static SkillUpgradeType SKILL_ATK_LEVEL = new SkillUpgradeType( 3, "스킬공격력증가", 3, 3 );

		public static SkillUpgradeType PASSIVE_SKILL_LEVEL = new SkillUpgradeType( 4, "패시브스킬레벨", 3, 5 );

		/// <summary>
		/// 필요 스킬 포인트
		/// </summary>
		public readonly byte sp;

		/// <summary>
		/// 업그레이드 최대치
		/// </summary>
		public readonly byte max;

		public static SkillUpgradeType GetByKey( byte key )
		{
			return GetBaseByKey( key );
		}
	}
}
