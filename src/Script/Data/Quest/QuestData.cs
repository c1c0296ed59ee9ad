/*
 * Wraps one QuestDataHelper row in read-only fields, converting the mode byte to E_QuestMode and
 * the job_drop byte to a flag, and derives display text, scene name, BGM path and dungeon type
 * from them on demand.
 */
using Assets.src.datas;
using Script.Data.DNData;
using Script.Data.Enum;

namespace Script.Data.Quest
{
	public class QuestData
	{
		public readonly int quest_id;
		public readonly byte chapt_no;
		public readonly byte stage_no;
		public readonly E_QuestMode quest_mode;
		public readonly short recommand_level;
		public readonly int action_point;
		public readonly int battle_point;
		public readonly int pre_quest_id1;
		public readonly int pre_quest_id2;
		public readonly int name_id;
		public readonly int description_id;
		public readonly int exppoint;
		public readonly int gold;

		public readonly int limitTimeStar2;
		public readonly int limitTimeStar3;
		public readonly int hp_permilli;
		public readonly int attack_count;

		public readonly int mission_gold;
		public readonly int mission_hard_dia;
		public readonly bool IsMissionRaidOpen;

		private QuestDungeonType dungeonType;

		public QuestData ( QuestDataHelper data )
		{
			quest_id = data.quest_id;
			chapt_no = data.chapt_no;
			stage_no = data.stage_no;
			quest_mode = Constants.ToEnum<E_QuestMode> ( data.quest_mode );
			recommand_level = data.recommand_level;
			action_point = data.action_point;
			battle_point = data.battle_point;
			pre_quest_id1 = data.pre_quest_id1;
			pre_quest_id2 = data.pre_quest_id2;
			name_id = data.name_id;
			description_id = data.description_id;
			exppoint = data.exppoint;
			gold = data.gold;
			limitTimeStar2 = data.star_time2;
			limitTimeStar3 = data.star_time3;
			hp_permilli = data.challenge_hp_permili;
			attack_count = data.challenge_attack_count;
			mission_gold = data.mission_gold;
			mission_hard_dia = data.mission_hard_dia;
			// Only a job_drop of exactly 1 opens it; 0, 2 or any other value leaves it false.
			IsMissionRaidOpen = data.job_drop == 1;
		}

		/// <summary>
		/// 퀘스트 이름
		/// </summary>
		public string QuestName
		{
			get { return LanguageUtil.ToLanguageText ( name_id ); }
		}

		/// <summary>
		/// 퀘스트 설명
		/// </summary>
		public string QuestDescription
		{
			get { return LanguageUtil.ToLanguageText ( description_id ); }
		}

		/// <summary>
		/// 퀘스트를 진행하는 Scene 이름
		/// </summary>
		public string SceneName
		{
			// D2 pads to two digits, so chapter 3, stage 12 gives Ch03_S12; values of 100 or more
			// print three digits.
			get { return string.Format ( "Ch{0:D2}_S{1:D2}", chapt_no, stage_no ); }
		}

		/// <summary>
		/// 퀘스트를 진행하는 Scene에서 사용하는 BGM의 Path
		/// </summary>
		public string BGMPath
		{
			// Both placeholders use the chapter, so chapter 3 gives BGMChapter/Ch03/BGM_Ch03_01
			// whatever the stage.
			get { return string.Format ( "BGMChapter/Ch{0:D2}/BGM_Ch{0:D2}_01", chapt_no ); }
		}

		public QuestDungeonType DungeonType
		{
			get
			{
				// Looked up on first use and cached; if GetDungeonType returns null the lookup
				// repeats on the next read.
				return dungeonType ?? (dungeonType = QuestDungeonType.GetDungeonType ( chapt_no ));
			}
		}
	}
}
