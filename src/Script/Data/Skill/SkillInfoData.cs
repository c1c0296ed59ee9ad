using Script.Data.Enum;

namespace Script.Data.Skill
{
	/// <summary>
	/// Class for keeping all skill data and management data
	/// DCharSkillLevel에서 파싱된 데이터에서 사용
	/// 유저별로 존재
	/// </summary>
	public class SkillInfoData : TotalItemOptionData
	{
		/// <summary>
		/// 스킬번호
		/// </summary>
		public readonly int SkillID;

		/// <summary>
		/// 범위 강화 레벨
		/// </summary>
		public readonly byte scope_level;

		/// <summary>
		/// MP 량 강화 레벨
		/// </summary>
		public readonly byte mp_level;

		/// <summary>
		/// 스킬 공격력 강화 레벨
		/// </summary>
		public readonly byte skill_level;

		/// <summary>
		/// Copies the three upgrade levels from one entry of a character's skill levels.
		/// </summary>
		public SkillInfoData( DCharSkillLevel data )
		{
			SkillID = data.skill_id;

			scope_level = data.scope_level;
			mp_level = data.mp_level;
			skill_level = data.skill_level;
		}


		/// <summary>
		/// Creates an entry with all levels zero, so IsLearn is false.
		/// </summary>
		private SkillInfoData( int skillNum )
		{
			SkillID = skillNum;
		}

		/// <summary>
		/// Combining is left to the base class; the result keeps SkillID 0 and zero levels.
		/// </summary>
		private SkillInfoData( SkillInfoData data1, SkillInfoData data2 )
			: base( data1, data2 )
		{
		}


		public static SkillInfoData NewInstance( int skillNum = 0 )
		{
			return new SkillInfoData( skillNum );
		}

		/// <summary>
		/// 습득 여부
		/// </summary>
		public bool IsLearn
		{
			// A skill counts as learned once any of its upgrade levels is above zero.
			get { return scope_level > 0 || mp_level > 0 || skill_level > 0; }
		}

		#region TotalOptionData에 추가
		/// <summary>
		/// 스킬 옵션 세팅
		/// </summary>
		protected void _addOptionHelper( ItemOptionType option, int value, int plus, byte skillLevel )
		{
			// A null option means the key was not found among the option types; it is logged and
			// skipped.
			if( option == null )
			{
				Constants.LogError( "존재하지 않는 ItemOptionType입니다. 서버 ItemOptionType 데이터 확인" );
				return;
			}

			if( option == ItemOptionType.NONE )
				return;
			else
				_addOption( option, value + plus * skillLevel );  
		}
		#endregion

		public byte GetLevel( SkillUpgradeType upgradeType )
		{
			// Both SKILL_ATK_LEVEL and PASSIVE_SKILL_LEVEL read the same skill_level field.
			if( upgradeType == SkillUpgradeType.SCOPE_LEVEL )
			{
				return scope_level;
			}
			else if( upgradeType == SkillUpgradeType.MP_LEVEL )
			{
				return mp_level;
			}
			else if( upgradeType == SkillUpgradeType.SKILL_ATK_LEVEL || 
				upgradeType == SkillUpgradeType.PASSIVE_SKILL_LEVEL )
			{
				return skill_level;
			}
			else
			{
				// Any other type reports level 0.
				return 0;
			}
		}

		public static SkillInfoData operator + ( SkillInfoData data1, SkillInfoData data2 )
		{
			return new SkillInfoData( data1, data2 );
		}
	}
}
