/*
 * Holds two stage-side monster types: MonsterManageInfo, a value key of chapter, stage and quest
 * mode with a readable ToString, and MonsterManageData, which joins a monster's display data to
 * one placement row giving grade, level, position and AI code. The AI data is not stored; each
 * read of mMonsterAIData asks StageDataManager with DataCode, which holds the row's monster_ai.
 */
using Script.Data.DNData;
using Script.Data.Enum;
using Script.Data.Manager;

namespace Script.Data.Stage
{
	public struct MonsterManageInfo
	{
		private byte chapter;

		private byte stage;

		private E_QuestMode questMode;

		/// <summary>
		/// The byte quest mode is converted to E_QuestMode before the main constructor runs.
		/// </summary>
		public MonsterManageInfo( byte chapter, byte stage, byte questMode )
			: this( chapter, stage, Constants.ToEnum<E_QuestMode>( questMode ) )
		{
		}

		public MonsterManageInfo( byte chapter, byte stage, E_QuestMode questMode )
		{
			this.chapter = chapter;
			this.stage = stage;
			this.questMode = questMode;
		}

		public override string ToString()
		{
			return "chapter = " + chapter + ", stage = " + stage + ", questMode = " + questMode;
		}
	}
}

namespace Script.Data.Stage
{
	/// <summary>
	/// 맵 슬롯들에서 관리 되는 몬스터 데이터
	/// </summary>
	public class MonsterManageData
	{
		/// <summary>
		/// 프리팹 파일 & 쓰지 않을 경우 이름 공백
		/// </summary>
		public string PrefabName;

		/// <summary>
		/// 몬스터 이름 id
		/// </summary>
		public int MonsterNameID;

		/// <summary>
		/// 몬스터 얼굴 icon
		/// </summary>
		public string Icon;

		/// <summary>
		/// 몬스터 그룹 이름
		/// </summary>
		public string MonsterGroupName;

		public Constants.StatusEnum.E_Monster MonsterType;

		public int MonsterLevel;

		public int MonsterPosition;

		/// <summary>
		/// 몬스터 AI 데이터
		/// </summary>
		public MonsterAIData mMonsterAIData
		{
			get { return NonCreateSingleton<StageDataManager>.Instance.GetManageAIData( DataCode ); }
		}

		public int DataCode;

		public MonsterManageData( MonsterInfoData infoData, MonsterManageDataHelper data )
			: this( infoData )
		{
			// Runs after this(infoData), so these placement values are set even when the info
			// lookup failed.
			MonsterType = Constants.ToEnum<Constants.StatusEnum.E_Monster>( data.monster_grade );
			MonsterLevel = data.monster_level;
			DataCode = data.monster_ai;
			MonsterPosition = data.monster_position;
		}

		public MonsterManageData( MonsterInfoData infoData )
		{
			// When infoData is null the display fields keep their defaults and an error is logged,
			// but construction continues.
			if( infoData != null )
			{
				MonsterNameID = infoData.NameID;
				Icon = infoData.Icon;
				MonsterGroupName = infoData.MonsterGroupName;
				PrefabName = infoData.PrefabName;
			}
			else
			{
				Constants.LogError( "찾을 수 없는 몬스터 아이디입니다: ", MonsterNameID );
			}
		}
	}
}
