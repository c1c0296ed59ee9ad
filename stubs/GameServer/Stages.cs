// Plain stand-in for the game's SmartFox server: what it keeps per character for the stages (the
// stage being played with its reward cards, the refill times of the points) and what it reads from
// the quest, reward card and character status tables. Points spent below their maximum are full again
// once the server's wait (PointRefillSeconds) has passed.
using System;
using System.Collections.Generic;
using System.Linq;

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

		/// <summary>
		/// Points whose refill time has passed are full again: the table's maximum (BasisData
		/// ACTION_POINT_MAX 52, BATTLE_POINT_MAX 53) with the account's VIP increase, as
		/// ActionPointManager counts them; points above the maximum stay.
		/// </summary>
		public void RefillPoints(Account account, long now)
		{
			if (ActionPointTime > 0 && ActionPointTime <= now)
			{
				ActionPoint = Math.Max(ActionPoint, account.PointMax(52, VIP_MAX_AP));
				ActionPointTime = 0;
			}
			if (BattlePointTime > 0 && BattlePointTime <= now)
			{
				BattlePoint = Math.Max(BattlePoint, account.PointMax(53, VIP_MAX_BP));
				BattlePointTime = 0;
			}
		}

		/// <summary>Spends the points a start costs; points left below their maximum with no refill pending get one, the server's wait from now.</summary>
		public void SpendPoints(ServerState state, Account account, int ap, int bp)
		{
			ActionPoint -= ap;
			BattlePoint -= bp;
			long refill = state.NowMillis() + state.PointRefillSeconds * 1000L;
			if (ActionPointTime == 0 && ActionPoint < account.PointMax(52, VIP_MAX_AP)) ActionPointTime = refill;
			if (BattlePointTime == 0 && BattlePoint < account.PointMax(53, VIP_MAX_BP)) BattlePointTime = refill;
		}

		/// <summary>The VIP benefits that raise the most action and battle points (VIPBenefitsType).</summary>
		private const int VIP_MAX_AP = 3, VIP_MAX_BP = 8;
	}

	public partial class Account
	{
		/// <summary>The most points of a kind: the basis setting with this account's VIP level's increase (VipBenefitsData).</summary>
		public int PointMax(int basis, int vipBenefit)
		{
			return Tables.Basis(basis) + Tables.Rows("VipBenefitsData").Where(r => r.Int("vip_level") == VipLevel && r.Int("benefits_type") == vipBenefit).Sum(r => r.Int("benefits_value"));
		}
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

		/// <summary>Seconds until spent points are full again (the setting GAME_SERVER_REFILL_SECONDS).</summary>
		public int PointRefillSeconds = 30;
	}
}
