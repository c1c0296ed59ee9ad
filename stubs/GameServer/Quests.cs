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

	public partial class ServerState
	{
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

		public QuestRow Quest(int questId)
		{
			return Quests().Find(q => q.Id == questId);
		}
	}
}
