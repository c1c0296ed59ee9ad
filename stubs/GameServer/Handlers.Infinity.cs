// Plain stand-in for the game's SmartFox server: the Infinity Forest's and the trial tower's
// handlers. A forest run costs the forest quest's battle points; each wave cleared scores a hundred
// points a wave number (the third wave 300) and pays the forest's gold (BasisData 81). The forest's
// ranking is each character's best run of this forest season (its best points, then its best wave).
// A trial tower floor's progress is kept per character.
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
	public partial class Handlers
	{
		public const string TRIALTOWER_PROGRESS = "253";
		public const string INFINITY_FOREST_INFO = "290";
		public const string INFINITY_FOREST_START = "291";
		public const string INFINITY_FOREST_WAVE = "292";

		/// <summary>The forest's chapter (QuestDungeonType.INFINITY_DUNGEON) and the ranking's rows a page.</summary>
		const int FOREST_CHAPTER = 60, FOREST_RANKS_PER_PAGE = 10;

		private void registerInfinity()
		{
			Set(INFINITY_FOREST_INFO, InfinityForestInfo);
			Set(INFINITY_FOREST_START, InfinityForestStart);
			Set(INFINITY_FOREST_WAVE, InfinityForestWave);
			Set(TRIALTOWER_PROGRESS, TrialTowerProgress);
		}

		/// <summary>
		/// Request "1" the ranking's page (1, 2, ...). Reply "1" the forest's number, "2" its end (ms),
		/// "3".."5" the character's best points, best wave and rank (0 unranked), "6" the page's ranks
		/// (DInfinityForestRank), "7" 1 when another page follows.
		/// </summary>
		public ISFSObject InfinityForestInfo(Session session, ISFSObject request)
		{
			ServerCharacter character = session.Account.Playing;
			if (character == null)
			{
				return Fail();
			}
			if (state.InfinityEnd == 0)
			{
				state.InfinityEnd = state.NowMillis() + (long)state.LeagueLength.TotalMilliseconds;
			}
			List<ServerCharacter> ranked = state.Accounts.Values.SelectMany(a => a.Characters).Where(c => c.ForestBestScore > 0)
				.OrderByDescending(c => c.ForestBestScore).ThenByDescending(c => c.ForestBestWave).ThenBy(c => c.Id).ToList();
			int page = Math.Max(1, request.GetInt("1"));
			SFSArray ranks = SFSArray.NewInstance();
			foreach (ServerCharacter c in ranked.Skip((page - 1) * FOREST_RANKS_PER_PAGE).Take(FOREST_RANKS_PER_PAGE))
			{
				SFSObject o = SFSObject.NewInstance();
				o.PutInt("1", c.Id);
				o.PutUtfString("2", c.Name);
				o.PutByte("3", c.Job);
				o.PutInt("4", ranked.IndexOf(c) + 1);
				o.PutInt("5", c.ForestBestScore);
				ranks.AddSFSObject(o);
			}
			SFSObject reply = Success();
			reply.PutInt("1", state.InfinityNo);
			reply.PutLong("2", state.InfinityEnd);
			reply.PutInt("3", character.ForestBestScore);
			reply.PutShort("4", character.ForestBestWave);
			reply.PutInt("5", ranked.IndexOf(character) + 1);
			reply.PutSFSArray("6", ranks);
			reply.PutByte("7", (byte)(ranked.Count > page * FOREST_RANKS_PER_PAGE ? 1 : 0));
			return reply;
		}

		/// <summary>
		/// Request "1" the forest's number, "2" the quest, "3".."5" the start buffs. The run begins and
		/// costs the quest's battle points. Reply "1" the battle points, "2" their refill time, "3" the
		/// diamonds. A past forest: NOT_IN_PROGRESS; another quest or too few points: FAIL.
		/// </summary>
		public ISFSObject InfinityForestStart(Session session, ISFSObject request)
		{
			ServerCharacter character = session.Account.Playing;
			Dictionary<string, string> quest = Tables.Find("QuestData", "quest_id", request.GetInt("2"));
			if (request.GetInt("1") != state.InfinityNo)
			{
				return Result(NOT_IN_PROGRESS);
			}
			if (character == null || quest == null || quest.Int("chapt_no") != FOREST_CHAPTER || character.BattlePoint < quest.Int("battle_point"))
			{
				return Fail();
			}
			character.BattlePoint -= quest.Int("battle_point");
			character.ForestRun = new ForestRun();
			SFSObject reply = Success();
			reply.PutInt("1", character.BattlePoint);
			reply.PutLong("2", character.BattlePointTime);
			reply.PutInt("3", session.Account.Dia);
			return reply;
		}

		/// <summary>
		/// Request "1" the wave cleared. It scores and pays; the character's best is kept for the
		/// ranking. Reply "1" the run's points, "2" the run's gold. FAIL out of a run or for a wave that
		/// is not the run's next.
		/// </summary>
		public ISFSObject InfinityForestWave(Session session, ISFSObject request)
		{
			ServerCharacter character = session.Account.Playing;
			ForestRun run = character == null ? null : character.ForestRun;
			if (run == null || request.GetShort("1") != run.Wave + 1)
			{
				return Fail();
			}
			run.Wave++;
			run.Score += 100 * run.Wave;
			run.Gold += Tables.Basis(81);
			character.Gold += Tables.Basis(81);
			if (run.Score > character.ForestBestScore)
			{
				character.ForestBestScore = run.Score;
				character.ForestBestWave = (short)run.Wave;
			}
			SFSObject reply = Success();
			reply.PutInt("1", run.Score);
			reply.PutInt("2", run.Gold);
			return reply;
		}

		/// <summary>
		/// Request "1" the tower's sequence, "2" the floor's quest. The floor is kept as the character's
		/// progress. FAIL for a quest outside the tower's chapter.
		/// </summary>
		public ISFSObject TrialTowerProgress(Session session, ISFSObject request)
		{
			ServerCharacter character = session.Account.Playing;
			Dictionary<string, string> quest = Tables.Find("QuestData", "quest_id", request.GetInt("2"));
			if (character == null || quest == null || quest.Int("chapt_no") != TRIAL_TOWER_CHAPTER)
			{
				return Fail();
			}
			character.TrialTowerFloor = quest.Int("quest_id");
			return Success();
		}

		/// <summary>The trial tower's chapter (QuestDungeonType.TRIAL_TOWER).</summary>
		const int TRIAL_TOWER_CHAPTER = 32;
	}

	public partial class ServerState
	{
		/// <summary>The forest season now and when it ends (ms since 1970 UTC; set on first use, as long as a league season).</summary>
		public int InfinityNo = 1;
		public long InfinityEnd;
	}

	/// <summary>A forest run: the waves cleared, the points scored and the gold paid.</summary>
	public class ForestRun
	{
		public int Wave;
		public int Score;
		public int Gold;
	}

	public partial class ServerCharacter
	{
		public ForestRun ForestRun;
		public int ForestBestScore;
		public short ForestBestWave;
		/// <summary>The trial tower floor (quest) last reported (TRIALTOWER_PROGRESS).</summary>
		public int TrialTowerFloor;
	}
}
