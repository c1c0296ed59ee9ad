/*
 * Defines a fixed set of dungeon kinds, each tied to an inclusive chapter range, and finds which
 * kind a chapter number belongs to. GetDungeonType scans the registered values for the range that
 * holds a chapter. The boolean properties then switch gameplay features on or off by comparing the
 * instance with the static values.
 */
using UnityEngine;
using EnhancedEnum;

namespace Script.Data.Enum
{
	/// <summary>
	/// 기존에 던전 이니셜을 bool로 체크하는데 추후 추가되는 던전에 대한 대응에 불편함이 있어서 class화
	/// bool을 추가하면서 if문이 길어지게 된 부분은 이 클래스로 대체가 가능함
	/// </summary>
	public class QuestDungeonType : EnumBaseType<QuestDungeonType>
	{
		/// <summary>
		/// BeginChapter and EndChapter form an inclusive range. The three-argument constructor
		/// passes one chapter as both ends, so RAID_DUNGEON covers only chapter 20.
		/// </summary>
		public QuestDungeonType(int key, string value, int beginChapter, int endChapter) : base(key, value)
		{
			BeginChapter = beginChapter;
			EndChapter = endChapter;
		}

		/// <param name="chapter">던전 비교를 위해 숫자가 1개만 들어가고 던전이 범위별인 것들은 이 생성자를 사용</param>
		public QuestDungeonType(int key, string value, int chapter) : this(key, value, chapter, chapter)
		{
		}

		/// <summary>
		/// None of these ranges overlap, so at most one value matches a chapter. Chapter 7 gives
		/// MAIN (1 to 10), chapter 15 matches nothing, and LEAGUE holds chapter 0.
		/// </summary>
		public static readonly QuestDungeonType MAIN = new QuestDungeonType(1, "시나리오던전", 1, 10);
		public static readonly QuestDungeonType RAID_DUNGEON = new QuestDungeonType(2, "레이드던전", 20);
		public static readonly QuestDungeonType PVP_DUNGEON = new QuestDungeonType(3, "태그매치", 29);
		public static readonly QuestDungeonType DAY_DUNGEON = new QuestDungeonType(4, "요일던전", 30);
		public static readonly QuestDungeonType TRIAL_TOWER = new QuestDungeonType(7, "시련의탑", 32);
		public static readonly QuestDungeonType HIDDEN_STAGE = new QuestDungeonType(8, "차원의틈", 40);
		public static readonly QuestDungeonType TIME_DUNGEON = new QuestDungeonType(9, "타임서클", 50);
		public static readonly QuestDungeonType INFINITY_DUNGEON = new QuestDungeonType(10, "무한의숲", 60);
		public static readonly QuestDungeonType LEAGUE = new QuestDungeonType(int.MaxValue, "리그던전", 0);

		public readonly int BeginChapter;
		public readonly int EndChapter;
		
		/// <summary>
		/// Returns the first value in enumValues whose range contains the chapter, or null when
		/// none does, so callers must handle null.
		/// </summary>
		public static QuestDungeonType GetDungeonType(int chapterNumber)
		{
			for (var i = 0; i < enumValues.Count; i++)
			{
				if (chapterNumber >= enumValues[i].BeginChapter && chapterNumber <= enumValues[i].EndChapter)
				{
					return enumValues[i];
				}
			}

			return null;
		}
		
		public bool HasNext => this == MAIN || this == DAY_DUNGEON || this == TRIAL_TOWER;
		public bool isDropReward => this == MAIN || this == INFINITY_DUNGEON || this == HIDDEN_STAGE || this == TIME_DUNGEON || this == DAY_DUNGEON;
		public bool IsSelectReward => this == MAIN || this == RAID_DUNGEON || this == DAY_DUNGEON;
		public bool IsAutoAttack => this == MAIN || this == INFINITY_DUNGEON || this == DAY_DUNGEON;
		public bool IsAutoPotion => this == MAIN || this == DAY_DUNGEON;
		public bool IsToggleCamera => this == MAIN || this == DAY_DUNGEON;
		public bool IsQuarterView => this == MAIN || this == DAY_DUNGEON;
		public bool IsPotion => this == MAIN || this == RAID_DUNGEON || this == HIDDEN_STAGE || this == TIME_DUNGEON || this == LEAGUE || this == PVP_DUNGEON || this == DAY_DUNGEON;
		public bool IsFever  => this == MAIN || this == DAY_DUNGEON;
	}
}
