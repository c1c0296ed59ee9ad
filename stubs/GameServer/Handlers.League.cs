// Plain stand-in for the game's SmartFox server: the league's handlers. A character of the league's
// open level (BasisData 71) is a member of its grade's league; a member attacks another's AI copy
// three times a season (LEAGUE_BATTLE_START, LEAGUE_BATTLE_END). The points follow the rules the
// league's intro shows: a won attack gives the attacker 9 and takes 5 from the defender, a lost one
// gives the defender 3; a win pays the grade's gold (BasisDetailData 73). When the season's time is
// over, the next table request closes it: each grade's members are ranked by their points and paid
// their rank's rewards (LeagueRewardData), the table is kept as last season's and a new season begins.
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
	public partial class Handlers
	{
		public const string LEAGUE_TABLE = "40";
		public const string LEAGUE_BATTLE_START = "41";
		public const string LEAGUE_BATTLE_END = "42";
		public const string LEAGUE_TABLE_PRE = "43";

		/// <summary>DLeagueBattleHistory's play types and game states.</summary>
		const byte ATTACK = 1, DEFENCE = 2, WIN = 1, LOSE = 2;

		private void registerLeague()
		{
			Set(LEAGUE_TABLE, LeagueTable);
			Set(LEAGUE_TABLE_PRE, LeagueTablePre);
			Set(LEAGUE_BATTLE_START, LeagueBattleStart);
			Set(LEAGUE_BATTLE_END, LeagueBattleEnd);
		}

		/// <summary>
		/// Reply "1" the league's number, "2" its end (ms), "3" the grade, "4" the members (DLeagueChar),
		/// "5" the character's attacks on them and their attacks on it (DLeagueBattleHistory). Below the
		/// open level: NOT_IN_PROGRESS.
		/// </summary>
		public ISFSObject LeagueTable(Session session, ISFSObject request)
		{
			ServerCharacter character = session.Account.Playing;
			if (character == null || character.Level < Tables.Basis(71))
			{
				return Result(NOT_IN_PROGRESS);
			}
			closeLeagueSeason();
			List<ServerCharacter> members = leagueMembers(character.LeagueGrade);
			SFSObject reply = Success();
			reply.PutInt("1", state.LeagueNo);
			reply.PutLong("2", state.LeagueEnd);
			reply.PutByte("3", character.LeagueGrade);
			reply.PutSFSArray("4", leagueChars(members.Select(m => (m, m.LeaguePoint))));
			reply.PutSFSArray("5", leagueHistories(character, members, state.LeagueBattles));
			return reply;
		}

		/// <summary>
		/// Last season's table of the character's grade: reply "1" the grade, "2" the members with their
		/// points then, "3" the histories. With no last season the reply has none of them.
		/// </summary>
		public ISFSObject LeagueTablePre(Session session, ISFSObject request)
		{
			ServerCharacter character = session.Account.Playing;
			SFSObject reply = Success();
			LeagueSeason season = character == null ? null : state.PreviousLeague;
			List<(ServerCharacter member, int point)> table;
			if (season == null || !season.Tables.TryGetValue(character.LeagueGrade, out table))
			{
				return reply;
			}
			reply.PutByte("1", character.LeagueGrade);
			reply.PutSFSArray("2", leagueChars(table));
			reply.PutSFSArray("3", leagueHistories(character, table.Select(t => t.member).ToList(), season.Battles));
			return reply;
		}

		/// <summary>
		/// Request "1" 1 for a paid retry of a lost game, "2" the member attacked, "3" the game (1..3).
		/// Reply "1" the member's character (DCharBattleInfo with its AI: "17" the weapon's sector-1
		/// code, the job; "18", "19" the other sectors' codes), "2" the diamonds after a retry's price
		/// (BasisData 41). FAIL when that member is not in the character's league, or the game was
		/// played already (a retry: is not a lost one); too few diamonds: NOT_ENOUGHT_CASH.
		/// </summary>
		public ISFSObject LeagueBattleStart(Session session, ISFSObject request)
		{
			ServerCharacter character = session.Account.Playing;
			bool retry = request.GetByte("1") == 1;
			int game = request.GetByte("3");
			ServerCharacter opponent = character == null ? null
				: leagueMembers(character.LeagueGrade).Find(m => m.Id == request.GetInt("2") && m != character);
			if (opponent == null || game < 1 || game > 3 || leagueStates(character.Id, opponent.Id)[game - 1] != (retry ? LOSE : 0))
			{
				return Fail();
			}
			int price = retry ? Tables.Basis(41) : 0;
			if (!session.Account.PayDia(price))
			{
				return Result(NOT_ENOUGHT_CASH);
			}
			character.LeagueFight = (opponent.Id, game);
			SFSObject info = battleInfo(opponent);
			info.PutByte("16", 0);
			info.PutByte("17", opponent.Job);
			info.PutByte("18", 3);
			info.PutByte("19", 2);
			SFSObject reply = Success();
			reply.PutSFSObject("1", info);
			if (retry)
			{
				reply.PutInt("2", session.Account.Dia);
			}
			return reply;
		}

		/// <summary>
		/// Request "1" the member fought, "2" 1 when the player won. The game's state and both members'
		/// points change; the game pays the grade's gold, which the result shows for either end. Reply
		/// "1" the character's points, "2" its attack history on that member, "3" its gold. FAIL when
		/// no fight with that member was started.
		/// </summary>
		public ISFSObject LeagueBattleEnd(Session session, ISFSObject request)
		{
			ServerCharacter character = session.Account.Playing;
			if (character == null || character.LeagueFight.opponent == 0 || character.LeagueFight.opponent != request.GetInt("1"))
			{
				return Fail();
			}
			bool win = request.GetByte("2") == 1;
			ServerCharacter opponent = leagueMembers(character.LeagueGrade).Find(m => m.Id == character.LeagueFight.opponent);
			leagueStates(character.Id, character.LeagueFight.opponent)[character.LeagueFight.game - 1] = win ? WIN : LOSE;
			character.LeagueFight = (0, 0);
			character.LeaguePoint += win ? 9 : 0;
			if (opponent != null) opponent.LeaguePoint += win ? -5 : 3;
			character.Gold += Tables.Basis(73, character.LeagueGrade);

			SFSObject reply = Success();
			reply.PutInt("1", character.LeaguePoint);
			reply.PutSFSObject("2", leagueHistory(character.Id, request.GetInt("1"), ATTACK, leagueStates(character.Id, request.GetInt("1"))));
			reply.PutInt("3", character.Gold);
			return reply;
		}

		/// <summary>The characters of the open level and above in the grade's league, in the order they were made.</summary>
		private List<ServerCharacter> leagueMembers(byte grade)
		{
			return state.Accounts.Values.SelectMany(a => a.Characters)
				.Where(c => c.LeagueGrade == grade && c.Level >= Tables.Basis(71)).OrderBy(c => c.Id).ToList();
		}

		/// <summary>The three games' states of the attacker's attacks on the defender this season.</summary>
		private byte[] leagueStates(int attacker, int defender)
		{
			byte[] states;
			if (!state.LeagueBattles.TryGetValue((attacker, defender), out states))
			{
				states = new byte[3];
				state.LeagueBattles[(attacker, defender)] = states;
			}
			return states;
		}

		/// <summary>
		/// The season's over: each grade's members ranked by points (on a tie the lower id first, as the
		/// table shows them) and paid the rewards of their rank; the table is kept, points and games
		/// begin anew.
		/// </summary>
		private void closeLeagueSeason()
		{
			long now = state.NowMillis();
			if (state.LeagueEnd == 0)
			{
				state.LeagueEnd = now + (long)state.LeagueLength.TotalMilliseconds;
			}
			if (now < state.LeagueEnd)
			{
				return;
			}
			var season = new LeagueSeason { Battles = new Dictionary<(int, int), byte[]>(state.LeagueBattles) };
			List<Dictionary<string, string>> rewards = Tables.Rows("LeagueRewardData");
			int rewardNo = rewards.Where(r => r.Int("league_no") <= state.LeagueNo).Select(r => r.Int("league_no")).DefaultIfEmpty(0).Max();
			foreach (var grade in state.Accounts.Values.SelectMany(a => a.Characters).GroupBy(c => c.LeagueGrade))
			{
				var table = leagueMembers(grade.Key).OrderByDescending(m => m.LeaguePoint).ThenBy(m => m.Id).Select(m => (m, m.LeaguePoint)).ToList();
				season.Tables[grade.Key] = table;
				for (int rank = 1; rank <= table.Count; rank++)
				{
					ServerCharacter member = table[rank - 1].m;
					Account owner = state.Accounts.Values.First(a => a.Characters.Contains(member));
					// As the rewards window reads the table: the first row of rank 1 is every rank's up to
					// the seventh, the other rows of the first three ranks are theirs.
					foreach (var row in rewards.Where(r => r.Int("league_no") == rewardNo && r.Int("league_grade") == grade.Key
						&& (r.Int("ranking") == 1 && r.Int("seq") == 1 && rank <= 7 || r.Int("ranking") == rank && r.Int("seq") > 1)))
					{
						giveGift(owner, member, row.Int("gift_type"), row.Int("gift"), row.Int("item_count"));
					}
				}
			}
			foreach (ServerCharacter member in state.Accounts.Values.SelectMany(a => a.Characters))
			{
				member.LeaguePoint = 0;
			}
			state.LeagueBattles.Clear();
			state.PreviousLeague = season;
			state.LeagueNo++;
			state.LeagueEnd = now + (long)state.LeagueLength.TotalMilliseconds;
		}

		/// <summary>Members with their points as DLeagueChar reads them.</summary>
		private static SFSArray leagueChars(IEnumerable<(ServerCharacter member, int point)> table)
		{
			SFSArray list = SFSArray.NewInstance();
			foreach (var (m, point) in table)
			{
				SFSObject o = SFSObject.NewInstance();
				o.PutByte("1", m.LeagueGrade);
				o.PutInt("2", m.UserId);
				o.PutInt("3", m.Id);
				o.PutUtfString("4", m.Name);
				o.PutByte("5", m.Job);
				o.PutByte("6", m.Gender);
				o.PutShort("7", m.Level);
				o.PutInt("8", point);
				list.AddSFSObject(o);
			}
			return list;
		}

		/// <summary>
		/// The character's histories with each other member: its attacks on them, and theirs on it seen
		/// as its defence (their win is its loss).
		/// </summary>
		private static SFSArray leagueHistories(ServerCharacter character, List<ServerCharacter> members, Dictionary<(int, int), byte[]> battles)
		{
			SFSArray list = SFSArray.NewInstance();
			foreach (ServerCharacter m in members.Where(m => m != character))
			{
				byte[] states;
				if (battles.TryGetValue((character.Id, m.Id), out states))
				{
					list.AddSFSObject(leagueHistory(character.Id, m.Id, ATTACK, states));
				}
				if (battles.TryGetValue((m.Id, character.Id), out states))
				{
					list.AddSFSObject(leagueHistory(character.Id, m.Id, DEFENCE, states.Select(s => s == 0 ? (byte)0 : (byte)(3 - s)).ToArray()));
				}
			}
			return list;
		}

		/// <summary>A history as DLeagueBattleHistory reads it; no waiting time before the next attack.</summary>
		private static SFSObject leagueHistory(int cid, int battleCid, byte playType, byte[] states)
		{
			SFSObject o = SFSObject.NewInstance();
			o.PutInt("1", cid);
			o.PutInt("2", battleCid);
			o.PutByte("3", playType);
			o.PutByte("4", states[0]);
			o.PutByte("5", states[1]);
			o.PutByte("6", states[2]);
			o.PutLong("7", 0);
			return o;
		}
	}

	public partial class ServerState
	{
		/// <summary>The league season now, when it ends (ms since 1970 UTC; set on first use) and how long one lasts.</summary>
		public int LeagueNo = 1;
		public long LeagueEnd;
		public TimeSpan LeagueLength = TimeSpan.FromDays(7);
		/// <summary>The season's attacks: the attacker's and defender's ids, the three games' states (0 none, 1 won, 2 lost).</summary>
		public readonly Dictionary<(int, int), byte[]> LeagueBattles = new Dictionary<(int, int), byte[]>();
		public LeagueSeason PreviousLeague;
	}

	/// <summary>A closed season: each grade's members in rank order with their points, and its attacks.</summary>
	public class LeagueSeason
	{
		public readonly Dictionary<byte, List<(ServerCharacter member, int point)>> Tables = new Dictionary<byte, List<(ServerCharacter, int)>>();
		public Dictionary<(int, int), byte[]> Battles;
	}

	public partial class ServerCharacter
	{
		/// <summary>E_LeagueGradeType: 1 beginner ... 5 master.</summary>
		public byte LeagueGrade = 1;
		public int LeaguePoint;
		/// <summary>The member being fought (LEAGUE_BATTLE_START) and the game, until the fight's end.</summary>
		public (int opponent, int game) LeagueFight;
	}
}
