// Plain stand-in for the game's SmartFox server: what it keeps per character for the world map and
// the main mission (the quests cleared, the day dungeon's mode, the start buffs and time circles of
// the day, the main missions rewarded), and what it reads from the game's quest and mission tables.
using System.Collections.Generic;

namespace GameServer
{
	public partial class ServerCharacter
	{
		/// <summary>Quests cleared, by quest id.</summary>
		public readonly Dictionary<int, QuestClear> QuestClears = new Dictionary<int, QuestClear>();

		/// <summary>Highest day dungeon mode finished (0 none).</summary>
		public byte DailyQuestMode;

		/// <summary>The quest played last (0 none).</summary>
		public int LastQuestId;

		/// <summary>Start buffs used today: attack, defense, health.</summary>
		public bool DailyBuffAttackUsed, DailyBuffDefenseUsed, DailyBuffHealthUsed;

		/// <summary>Time circle of each main chapter (1..10 at index 0..9): keys collected, entered today.</summary>
		public readonly byte[] TimeCircleCount = new byte[10];
		public readonly bool[] TimeCircleClear = new bool[10];

		/// <summary>Main missions whose reward was taken, by mission id.</summary>
		public readonly HashSet<int> MainMissionsRewarded = new HashSet<int>();

		/// <summary>Records a clear of the quest with that many stars (the best is kept).</summary>
		public void ClearQuest(int questId, byte stars)
		{
			QuestClear clear;
			if (!QuestClears.TryGetValue(questId, out clear))
			{
				clear = new QuestClear();
				QuestClears[questId] = clear;
			}
			clear.Count++;
			clear.DailyCount++;
			if (stars > clear.Stars) clear.Stars = stars;
			LastQuestId = questId;
		}
	}

	/// <summary>One quest a character cleared: times in all, best stars, times today.</summary>
	public class QuestClear
	{
		public byte Count;
		public byte Stars;
		public byte DailyCount;
	}

	/// <summary>A quest of the game's quest table (QuestData).</summary>
	public class QuestRow
	{
		public int Id;
		public byte Chapter;
		public byte Stage;
		public byte Mode;

		/// <summary>Main story chapters are 1..10 (the client's QuestDungeonType.MAIN).</summary>
		public bool IsMain
		{
			get { return Chapter >= 1 && Chapter <= 10; }
		}
	}

	/// <summary>A main mission of the game's mission table (MainMissionData), in the order of its seq.</summary>
	public class MainMissionRow
	{
		/// <summary>E_MainMissionType: stage clears, whose goal (main_mission_comp) is a quest id.</summary>
		public const int STAGE_CLEAR = 1, STAGE_CLEAR_EASY = 3, STAGE_CLEAR_HARD = 4;

		public int Id;
		public int Type;
		public int Comp;
		/// <summary>Up to four gifts: E_GiftType, gift, option, count (type 0 for an empty column).</summary>
		public readonly List<int[]> Gifts = new List<int[]>();

		public bool IsStageClear
		{
			get { return Type == STAGE_CLEAR || Type == STAGE_CLEAR_EASY || Type == STAGE_CLEAR_HARD; }
		}
	}

	public partial class ServerState
	{
		/// <summary>The mission table's rows by seq.</summary>
		public List<MainMissionRow> MainMissions()
		{
			var missions = new List<(int, MainMissionRow)>();
			foreach (Dictionary<string, string> row in Tables.Rows("MainMissionData"))
			{
				var mission = new MainMissionRow { Id = row.Int("main_mission_id"), Type = row.Int("main_mission_type"), Comp = row.Int("main_mission_comp") };
				for (int i = 1; i <= 4; i++)
				{
					if (row.Int("gift_type" + i) != 0) mission.Gifts.Add(new[] { row.Int("gift_type" + i), row.Int("gift" + i), row.Int("gift_option" + i), row.Int("item_count" + i) });
				}
				missions.Add((row.Int("seq"), mission));
			}
			missions.Sort((a, b) => a.Item1.CompareTo(b.Item1));
			return missions.ConvertAll(m => m.Item2);
		}

		/// <summary>The quest table's rows.</summary>
		public List<QuestRow> Quests()
		{
			var quests = new List<QuestRow>();
			foreach (Dictionary<string, string> row in Tables.Rows("QuestData"))
			{
				quests.Add(new QuestRow { Id = row.Int("quest_id"), Chapter = (byte)row.Int("chapt_no"), Stage = (byte)row.Int("stage_no"), Mode = (byte)row.Int("quest_mode") });
			}
			return quests;
		}
	}
}
