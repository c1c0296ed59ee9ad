// Plain stand-in for the game's SmartFox server: what it keeps per character for the achievements (the
// rewards taken and the counts no other state holds) and the rows of the game's achievement table.
using System.Collections.Generic;

namespace GameServer
{
	public partial class ServerCharacter
	{
		/// <summary>Achievements whose reward was taken, by achievement id.</summary>
		public readonly HashSet<int> AchievesRewarded = new HashSet<int>();

		/// <summary>Monsters defeated and item upgrades made (the achievements' counts).</summary>
		public int MonsterKills;
		public int ItemUpgrades;
	}

	/// <summary>An achievement of the game's achievement table (AchieveData).</summary>
	public class AchieveRow
	{
		/// <summary>E_AchievementCategory.</summary>
		public const int DAILY = 1;

		/// <summary>E_AchievementType: those done once (comp1 is the goal itself) and the counts (comp1 is how many).</summary>
		public const int CHAR_LEVEL = 1, STAGE_CLEAR = 2, MONSTER_COUNT = 3, STAGE_CLEAR_COUNT = 4, ITEM_UPGRADE = 10;

		public int Id;
		public int Category;
		public int Type;
		public int Comp1;
		public int GiftType;
		public int Gift;
		public int GiftOption;
		public int ItemCount;
	}

	public partial class ServerState
	{
		public List<AchieveRow> Achieves()
		{
			var achieves = new List<AchieveRow>();
			foreach (Dictionary<string, string> row in Tables.Rows("AchieveData"))
			{
				achieves.Add(new AchieveRow
				{
					Id = row.Int("achieve_id"), Category = row.Int("achieve_category"), Type = row.Int("achieve_type"), Comp1 = row.Int("achieve_comp1"),
					GiftType = row.Int("gift_type"), Gift = row.Int("gift"), GiftOption = row.Int("gift_option"), ItemCount = row.Int("item_count"),
				});
			}
			return achieves;
		}
	}
}
