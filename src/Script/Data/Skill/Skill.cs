using System.Collections.Generic;
using Script.Data.DNData;
using Script.Data.Enum;

namespace Script.Data.Skill
{
	/// <summary>
	/// 스킬 클래스, form SkillData
	/// </summary>
	public abstract class Skill
	{
		#region 초기화
		/// <summary>
		/// 초기 설정
		/// </summary>
		/// <param name="data">스킬 적용 데이타</param>
		public Skill( SkillDataHelper data )
		{
			Num = data.skill_id;

			E_type = Constants.ToEnum<E_SkillType>( data.skill_type );

			Icon = data.icon;

			name_id = data.name_id;
			description_id = data.description_id;

			E_Class = Constants.ToEnum<E_ItemJob>( data.item_job );

			NeedLevel = data.need_level;

			option1 = ItemOptionType.GetByKey( data.item_option_type1 );
			value1 = data.value1;
			plus1 = data.plus1;

			option2 = ItemOptionType.GetByKey( data.item_option_type2 );
			value2 = data.value2;
			plus2 = data.plus2;

			option3 = ItemOptionType.GetByKey( data.item_option_type3 );
			value3 = data.value3;
			plus3 = data.plus3;
		}
		#endregion

		/// <summary>
		/// 스킬 번호
		/// </summary>
		public readonly int Num;

		/// <summary>
		/// 스킬타입
		/// </summary>
		public readonly E_SkillType E_type;

		/// <summary>
		/// 아이콘 이미지 파일
		/// </summary>
		public readonly string Icon;

		/// <summary>
		/// 스킬명 id
		/// </summary>
		private int name_id;

		public string Name
		{
			get { return LanguageUtil.ToLanguageText( name_id ); }
		}

		/// <summary>
		/// 스킬설명 id
		/// </summary>
		private int description_id;

		public string Description
		{
			get { return LanguageUtil.ToLanguageText( description_id ); }
		}

		/// <summary>
		/// 영웅 클래스
		/// </summary>
		public readonly E_ItemJob E_Class;

		/// <summary>
		/// 레벨 개방
		/// </summary>
		public readonly int NeedLevel;

		/// <summary>
		/// 옵션 종류 1
		/// </summary>
		public readonly ItemOptionType option1;

		/// <summary>
		/// 옵션 종류 2
		/// </summary>
		public readonly ItemOptionType option2;

		/// <summary>
		/// 옵션 종류 3
		/// </summary>
		public readonly ItemOptionType option3;

		/// <summary>
		/// 스킬값1
		/// </summary>
		public readonly int value1;

		/// <summary>
		/// 스킬값2
		/// </summary>
		public readonly int value2;

		/// <summary>
		/// 스킬값3
		/// </summary>
		public readonly int value3;

		/// <summary>
		/// 스킬 플러스값1
		/// </summary>
		public readonly int plus1;

		/// <summary>
		/// 스킬 플러스값2
		/// </summary>
		public readonly int plus2;

		/// <summary>
		/// 스킬 플러스값3
		/// </summary>
		public readonly int plus3;

		/// <summary>
		/// Key : 업그레이드타입, Value : 설명
		/// </summary>
		private Dictionary<SkillUpgradeType, int> upgradeNameIdDic = new Dictionary<SkillUpgradeType, int>();

		/// <summary>
		/// 업그레이드 설명 추가
		/// </summary>
		/// <param name="upgradeType">업그레이드 타입</param>
		/// <param name="upgradeID">업그레이드 스트링 아이디</param>
		protected void _addUpgradeNameID( SkillUpgradeType upgradeType, int upgradeID )
		{
			// A zero id means the row has no text for this upgrade, so no entry is stored and
			// GetUpgradeText returns null for it.
			if( upgradeID == 0 )
				return;

			// Dictionary.Add throws on a second call with the same upgrade type, so each type may
			// be registered only once per skill.
			upgradeNameIdDic.Add( upgradeType, upgradeID );
		}

		/// <summary>
		/// 스킬 옵션 설명
		/// </summary>
		public string GetOptionDescription( int upgradeLevel )
		{
			string option = string.Empty;
			// Only option1 and plus1 feed the description; value1 is not added here. Example:
			// plus1 = 5 at upgrade level 3 gives 15.
			option = option1.GetItemOptionTypeValue( plus1 * upgradeLevel ).ToString();

			// The localized description must contain a {0} slot, which receives the option text.
			return string.Format( LanguageUtil.ToLanguageText( description_id ), option );
		}

		/// <summary>
		/// 스킬 옵션 설명
		/// </summary>
		/// <param name="upgradeLevel">업그레이드 레벨</param>
		/// <param name="isNext">다음 스킬 기준인지 여부</param>
		/// <returns></returns>
		public string GetOptionText( int upgradeLevel, bool isNext )
		{
			string option = string.Empty;

			int value;

			// Each option line is added only when its type is not NONE; options 2 and 3 are
			// prefixed with a newline.
			if( option1 != ItemOptionType.NONE )
			{
				// With isNext the value is shown for the following level. Example: plus1 = 4,
				// level 2 gives 12 now and 16 next.
				value = isNext ? plus1 * (upgradeLevel + 1) : plus1 * upgradeLevel;
				option += option1.GetItemOptionTypeText( value );
			}

			if( option2 != ItemOptionType.NONE )
			{
				value = isNext ? plus2 * (upgradeLevel + 1) : plus2 * upgradeLevel;
				option += "\n" + option2.GetItemOptionTypeText( value );
			}

			if( option3 != ItemOptionType.NONE )
			{
				value = isNext ? plus3 * (upgradeLevel + 1) : plus3 * upgradeLevel;
				option += "\n" + option3.GetItemOptionTypeText( value );
			}

			return option;
		}

		/// <summary>
		/// 업그레이드 설명 받아오기
		/// </summary>
		public string GetUpgradeText( SkillUpgradeType upgradeType )
		{
			// Returns null, not an empty string, when no text was registered for the type.
			return upgradeNameIdDic.ContainsKey( upgradeType ) ? LanguageUtil.ToLanguageText( upgradeNameIdDic[upgradeType] ) : null;
		}
	}
}
