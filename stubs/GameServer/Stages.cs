// Plain stand-in for the game's SmartFox server: what it keeps per character for the stages (the
// stage being played with its reward cards, the refill times of the points) and what it reads from
// the quest, reward card and character status tables. Points do not come back with time here.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class ServerCharacter
	{
		/// <summary>When the action and battle points are full again (ms since 1970 UTC); 0 when no refill is pending.</summary>
		public long ActionPointTime;
		public long BattlePointTime;

		/// <summary>The stage started last (QUEST_START) until it ends; null between stages.</summary>
		public StagePlay Stage;

		/// <summary>The hidden dungeon a cleared stage opened (its quest), until it is entered; 0 for none.</summary>
		public int HiddenDungeonKey;
	}

	/// <summary>One stage played: the quest, the most gold it drops, its reward cards and the picks left.</summary>
	public class StagePlay
	{
		public int QuestId;
		public int MaxGold;
		/// <summary>The cards in the order dealt; each the reward table's row and whether it was picked.</summary>
		public readonly List<(Dictionary<string, string> row, bool picked)> Cards = new List<(Dictionary<string, string>, bool)>();
		public short Picks;
	}

	public partial class ServerState
	{
		/// <summary>Reward cards a cleared stage lets the player pick for free.</summary>
		public short FreeRewardPicks = 1;
	}
}
