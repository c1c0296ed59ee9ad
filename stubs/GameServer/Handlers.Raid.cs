// Plain stand-in for the game's SmartFox server: raid rooms. A leader opens a room for a raid quest,
// invites online friends into it (who accept or turn it down) and starts it; every member then loads
// the quest's scene, and once all have loaded the fight runs through the server: each attack names
// the monsters it reached, the server deals the damage from the attacker's job and level
// (CharStatusData, as the client's basic attack) against the boss's defence (MonsterStatusData of the
// raid boss at the quest's level, MonsterManageData) and sends the hits to everyone; the boss's death
// ends the raid for all. Moves and the other room messages go to the other members as they came.
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

namespace GameServer
{
	/// <summary>A raid room: its quest, its members in slot order (the leader first) and the fight's boss.</summary>
	public class DungeonRoom
	{
		public int Index;
		public int QuestId;
		public int MaxCount;
		public readonly List<Session> Members = new List<Session>();
		/// <summary>Characters invited and not yet answered.</summary>
		public readonly List<ServerCharacter> Invited = new List<ServerCharacter>();
		public readonly HashSet<Session> Loaded = new HashSet<Session>();
		/// <summary>Set when the room starts loading the dungeon.</summary>
		public bool Started;
		public int BossLevel, BossHp, BossDefence, BossDamage;
		/// <summary>Attacks made in the fight; the boss strikes back every RAID_BOSS_STRIKE_EVERY.</summary>
		public int Attacks;
	}

	public partial class ServerState
	{
		private int lastDungeonRoom;
		public readonly Dictionary<int, DungeonRoom> DungeonRooms = new Dictionary<int, DungeonRoom>();

		public int NextDungeonRoom()
		{
			return ++lastDungeonRoom;
		}

		/// <summary>The room the user is in, or null.</summary>
		public DungeonRoom DungeonRoomOf(Session session)
		{
			return DungeonRooms.Values.FirstOrDefault(r => r.Members.Contains(session));
		}
	}

	public partial class Handlers
	{
		public const string REQUEST_CANCEL_MATCHING = "141";
		public const string REQUEST_CREATE_DUNGEON_DAILY = "142";
		public const string REQUEST_OUT_DUNGEON_DAILY = "143";
		public const string REQUEST_DUNGEON_DAILY_FRIEND = "144";
		public const string REQUEST_DUNGEONROOM_ALLSEND = "145";
		public const string REQUEST_DUNGEON_LOAD_COMPLETE = "146";
		public const string REQUEST_DUNGEONROOM_MOVE_USER = "147";
		public const string REQUEST_DUNGEON_DAILY_ACCEPT_INVITE = "148";
		public const string REQUEST_DUNGEON_DAILY_REJECT_INVITE = "149";
		public const string RESULT_DUNGEON_LOAD = "150";
		public const string RESULT_OUT_DUNGEON_USER = "152";
		public const string RESULT_DUNGEON_REQUEST_FRIEND = "154";
		public const string RESULT_DUNGEON_INVITE_REJECT = "155";
		public const string RESULT_JOIN_DUNGEONROOM = "156";
		public const string REQUEST_DUNGEON_DAILY_FRIEND_CANCEL = "158";
		public const string REQUEST_DUNGEONROOM_ATTACK = "160";
		public const string REQUEST_DUNGEONROOM_MONSTERSKILL = "161";
		public const string REQUEST_DUNGEONROOM_ALLSEND_AI = "176";
		public const string REQUEST_DUNGEONROOM_CAST_MONSTERSKILL = "266";
		public const string REQUEST_MATCH_DUNGEON_RAID = "280";
		public const string RESULT_RAID_DUNGEON_END = "286";

		public const byte NOT_CONNECT_FRIEND = 45, OTHER_LOAD_WAIT = 56, INVITE_FAIL_NOT_FRIEND = 57,
			ACCEPT_INVITE_FAIL_NOT_ROOM = 58, ACCEPT_INVITE_FAIL_REQUESTCANCEL = 59;

		/// <summary>The chapter of the raids (QuestDungeonType.RAID_DUNGEON), the room's dungeon type (MultiDungeonManager.DungeonType.Raid), the raid boss's grade (E_Monster.RaidBoss) and the Dead flag of a hit (eDamageCondition).</summary>
		public const int RAID_CHAPTER = 20, DUNGEON_RAID = 4, RAID_BOSS_GRADE = 4;
		public const short HIT_DEAD = 2;
		/// <summary>The boss strikes the one who attacked it at every so many attacks (with the first pattern of RaidBossPatternData).</summary>
		public const int RAID_BOSS_STRIKE_EVERY = 10;
		/// <summary>RESULT_MONSTER_SENDDATA's kinds (PROTOCOL_ID): a boss pattern on tiles, and its hits on players.</summary>
		public const byte RAID_BOSS_PATTERN_COUNT_TILE = 3, RAID_BOSS_DAMAGE_REAPPER = 4;
		public const string RESULT_MONSTER_SENDDATA = "153";

		private void registerRaid()
		{
			Set(REQUEST_CREATE_DUNGEON_DAILY, CreateDungeonRoom);
			Set(REQUEST_DUNGEON_DAILY_FRIEND, InviteToDungeonRoom);
			Set(REQUEST_DUNGEON_DAILY_FRIEND_CANCEL, CancelDungeonInvite);
			Set(REQUEST_DUNGEON_DAILY_ACCEPT_INVITE, AcceptDungeonInvite);
			Set(REQUEST_DUNGEON_DAILY_REJECT_INVITE, RejectDungeonInvite);
			Set(REQUEST_MATCH_DUNGEON_RAID, MatchRaid);
			Set(REQUEST_CANCEL_MATCHING, (s, r) => Success());
			Set(REQUEST_DUNGEON_LOAD_COMPLETE, DungeonLoadComplete);
			Set(REQUEST_DUNGEONROOM_ATTACK, DungeonRoomAttack);
			Set(REQUEST_OUT_DUNGEON_DAILY, OutDungeonRoom);
			foreach (string cmd in new[] { REQUEST_DUNGEONROOM_MOVE_USER, REQUEST_DUNGEONROOM_ALLSEND, REQUEST_DUNGEONROOM_ALLSEND_AI, REQUEST_DUNGEONROOM_MONSTERSKILL, REQUEST_DUNGEONROOM_CAST_MONSTERSKILL })
			{
				string c = cmd;
				Set(c, (session, request) => { toDungeonRoom(session, c, request, false); return null; });
			}
		}

		/// <summary>Request "1" raid quest, "2" places. Reply "1" the room's number; the leader leaves any room it was in.</summary>
		public ISFSObject CreateDungeonRoom(Session session, ISFSObject request)
		{
			Dictionary<string, string> quest = Tables.Find("QuestData", "quest_id", request.GetInt("1"));
			if (session.Account.Playing == null || quest == null || quest.Int("chapt_no") != RAID_CHAPTER)
			{
				return Fail();
			}
			leaveDungeonRoom(session);
			DungeonRoom room = new DungeonRoom { Index = state.NextDungeonRoom(), QuestId = quest.Int("quest_id"), MaxCount = Math.Max(1, request.GetInt("2")) };
			room.Members.Add(session);
			state.DungeonRooms[room.Index] = room;
			SFSObject reply = Success();
			reply.PutInt("1", room.Index);
			return reply;
		}

		/// <summary>
		/// Request "1" a friend's account number, "2" its character. The friend gets
		/// RESULT_DUNGEON_REQUEST_FRIEND: "1" room, "2" the leader's character, "3" server, "4" the
		/// leader's account, "5" the leader's name, "6" quest. INVITE_FAIL_NOT_FRIEND for no friend,
		/// NOT_CONNECT_FRIEND when it is not online, FAIL without a room of this leader with a free place.
		/// </summary>
		public ISFSObject InviteToDungeonRoom(Session session, ISFSObject request)
		{
			ServerCharacter me = session.Account.Playing;
			DungeonRoom room = state.DungeonRoomOf(session);
			ServerCharacter friend = me == null ? null : me.Friends.Find(f => f.UserId == request.GetInt("1") && f.Id == request.GetInt("2"));
			if (friend == null)
			{
				return Result(INVITE_FAIL_NOT_FRIEND);
			}
			Session to = sessionOf(friend);
			if (to == null)
			{
				return Result(NOT_CONNECT_FRIEND);
			}
			if (room == null || room.Members[0] != session || room.Started || room.Members.Count >= room.MaxCount)
			{
				return Fail();
			}
			if (!room.Invited.Contains(friend)) room.Invited.Add(friend);
			SFSObject push = SFSObject.NewInstance();
			push.PutInt("1", room.Index);
			push.PutInt("2", me.Id);
			push.PutUtfString("3", string.Empty);
			push.PutUtfString("4", session.Account.Name);
			push.PutUtfString("5", me.Name);
			push.PutInt("6", room.QuestId);
			to.SendExtension(RESULT_DUNGEON_REQUEST_FRIEND, push);
			return Success();
		}

		/// <summary>Request "1" the invited character: its invitation is withdrawn (a member who already came stays).</summary>
		public ISFSObject CancelDungeonInvite(Session session, ISFSObject request)
		{
			DungeonRoom room = state.DungeonRoomOf(session);
			if (room != null)
			{
				room.Invited.RemoveAll(c => c.Id == request.GetInt("1"));
			}
			return Success();
		}

		/// <summary>
		/// Request "1" room, "2" the leader's character, "3" server, "4" account. Reply "1" room, "2"
		/// this member's place, "3" the members already in (as the town's members); they get
		/// RESULT_JOIN_DUNGEONROOM "1" the new member. ACCEPT_INVITE_FAIL_NOT_ROOM
		/// when the room is gone, started or full, ACCEPT_INVITE_FAIL_REQUESTCANCEL when the invitation was withdrawn.
		/// </summary>
		public ISFSObject AcceptDungeonInvite(Session session, ISFSObject request)
		{
			ServerCharacter me = session.Account.Playing;
			DungeonRoom room;
			if (me == null || !state.DungeonRooms.TryGetValue(request.GetInt("1"), out room) || room.Started || room.Members.Count >= room.MaxCount)
			{
				return Result(ACCEPT_INVITE_FAIL_NOT_ROOM);
			}
			if (!room.Invited.Remove(me))
			{
				return Result(ACCEPT_INVITE_FAIL_REQUESTCANCEL);
			}
			leaveDungeonRoom(session);
			SFSArray others = SFSArray.NewInstance();
			SFSObject joined = SFSObject.NewInstance();
			joined.PutSFSObject("1", member(session));
			foreach (Session m in room.Members)
			{
				others.AddSFSObject(member(m));
				m.SendExtension(RESULT_JOIN_DUNGEONROOM, joined);
			}
			room.Members.Add(session);
			SFSObject reply = Success();
			reply.PutInt("1", room.Index);
			reply.PutInt("2", room.Members.Count - 1);
			reply.PutSFSArray("3", others);
			return reply;
		}

		/// <summary>Request as for the acceptance: the invitation ends and the leader gets RESULT_DUNGEON_INVITE_REJECT "1" the character who refused. No reply.</summary>
		public ISFSObject RejectDungeonInvite(Session session, ISFSObject request)
		{
			ServerCharacter me = session.Account.Playing;
			DungeonRoom room;
			if (me != null && state.DungeonRooms.TryGetValue(request.GetInt("1"), out room) && room.Invited.Remove(me))
			{
				SFSObject push = SFSObject.NewInstance();
				push.PutInt("1", me.Id);
				room.Members[0].SendExtension(RESULT_DUNGEON_INVITE_REJECT, push);
			}
			return null;
		}

		/// <summary>
		/// Request "1" raid quest: the leader starts its room. Each member pays the quest's battle
		/// points and gets RESULT_DUNGEON_LOAD: "1" the dungeon type (raid), "2" quest, "3" the members.
		/// FAIL when this is not a leader's room of the quest or a member lacks the points.
		/// </summary>
		public ISFSObject MatchRaid(Session session, ISFSObject request)
		{
			DungeonRoom room = state.DungeonRoomOf(session);
			Dictionary<string, string> quest = Tables.Find("QuestData", "quest_id", request.GetInt("1"));
			if (room == null || quest == null || room.Members[0] != session || room.Started || room.QuestId != quest.Int("quest_id"))
			{
				return Fail();
			}
			foreach (Session m in room.Members)
			{
				m.Account.Playing.RefillPoints(m.Account, state.NowMillis());
			}
			if (room.Members.Any(m => m.Account.Playing.BattlePoint < quest.Int("battle_point")))
			{
				return Fail();
			}
			room.Started = true;
			room.Invited.Clear();
			Dictionary<string, string> boss = questMonsters(quest).FirstOrDefault(r => r.Int("monster_grade") == RAID_BOSS_GRADE);
			room.BossLevel = boss == null ? 1 : boss.Int("monster_level");
			Dictionary<string, string> status = Tables.Rows("MonsterStatusData").FirstOrDefault(r => r.Int("monster_grade") == RAID_BOSS_GRADE && r.Int("level") == room.BossLevel);
			room.BossHp = status == null ? 1 : status.Int("health");
			room.BossDefence = status == null ? 0 : status.Int("defence");
			room.BossDamage = status == null ? 0 : status.Int("min_damage");

			SFSArray members = SFSArray.NewInstance();
			foreach (Session m in room.Members)
			{
				members.AddSFSObject(member(m));
			}
			SFSObject load = Success();
			load.PutByte("1", DUNGEON_RAID);
			load.PutInt("2", room.QuestId);
			load.PutSFSArray("3", members);
			foreach (Session member in room.Members)
			{
				ServerCharacter c = member.Account.Playing;
				c.SpendPoints(state, member.Account, 0, quest.Int("battle_point"));
				c.Stage = new StagePlay { QuestId = room.QuestId, MaxGold = quest.Int("gold") };
			}
			session.SendExtension(REQUEST_MATCH_DUNGEON_RAID, Success());
			foreach (Session member in room.Members)
			{
				member.SendExtension(RESULT_DUNGEON_LOAD, load);
			}
			return null;
		}

		/// <summary>
		/// A member has loaded the dungeon: OTHER_LOAD_WAIT until all have; then everyone gets the
		/// success with "1" the room's random seed, "2" the members who run the monsters (the
		/// leader), "3" the boss's level.
		/// </summary>
		public ISFSObject DungeonLoadComplete(Session session, ISFSObject request)
		{
			DungeonRoom room = state.DungeonRoomOf(session);
			if (room == null || !room.Started)
			{
				return Fail();
			}
			bool allBefore = room.Members.All(room.Loaded.Contains);
			room.Loaded.Add(session);
			if (!room.Members.All(room.Loaded.Contains))
			{
				return Result(OTHER_LOAD_WAIT);
			}
			SFSObject go = Success();
			go.PutInt("1", room.Index);
			go.PutIntArray("2", new[] { room.Members[0].Account.Playing.Id });
			go.PutInt("3", room.BossLevel);
			foreach (Session m in room.Members)
			{
				if (m != session && !allBefore) m.SendExtension(REQUEST_DUNGEON_LOAD_COMPLETE, go);
			}
			return go;
		}

		/// <summary>
		/// Request "1" the attack: int attacker, int attack (negative for a hit that plays no motion),
		/// byte key, floats facing, x, z, y, then a short per monster reached. Everyone gets it back
		/// (under "s" for a skill, "1" for a combo) with each hit as short monster, int damage, short
		/// flags (Dead on the boss's last); the boss's death sends RESULT_RAID_DUNGEON_END to all.
		/// </summary>
		public ISFSObject DungeonRoomAttack(Session session, ISFSObject request)
		{
			DungeonRoom room = state.DungeonRoomOf(session);
			ByteArray attack = request.GetByteArray("1");
			if (room == null || !room.Members.All(room.Loaded.Contains) || attack == null || attack.Length < 25)
			{
				return null;
			}
			attack.Position = 0;
			int cid = attack.ReadInt();
			int attackId = attack.ReadInt();
			ByteArray hits = new ByteArray();
			hits.WriteInt(cid);
			hits.WriteInt(attackId);
			hits.WriteBytes(attack.ReadBytes(17));
			bool bossDown = false;
			while (attack.BytesAvailable >= 2)
			{
				short monster = attack.ReadShort();
				if (monster != 0 || room.BossHp <= 0)
				{
					continue;
				}
				int damage = Math.Max(1, basicAttack(session.Account.Playing) - room.BossDefence / 2);
				room.BossHp = Math.Max(0, room.BossHp - damage);
				bossDown = room.BossHp == 0;
				hits.WriteShort(monster);
				hits.WriteInt(damage);
				hits.WriteShort(bossDown ? HIT_DEAD : (short)0);
			}
			SFSObject message = SFSObject.NewInstance();
			message.PutByteArray(Math.Abs(attackId) < 1000 ? "s" : "1", hits);
			foreach (Session member in room.Members)
			{
				member.SendExtension(REQUEST_DUNGEONROOM_ATTACK, message);
			}
			if (!bossDown && room.BossHp > 0 && ++room.Attacks % RAID_BOSS_STRIKE_EVERY == 0)
			{
				bossStrike(room, session.Account.Playing);
			}
			if (bossDown)
			{
				foreach (Session member in room.Members)
				{
					member.SendExtension(RESULT_RAID_DUNGEON_END, Success());
				}
			}
			return null;
		}

		/// <summary>
		/// The boss's pattern (RaidBossPatternData's first) on its tiles, then its hit on the target:
		/// the boss's least damage at the pattern's rate, sent to everyone as RESULT_MONSTER_SENDDATA.
		/// </summary>
		private static void bossStrike(DungeonRoom room, ServerCharacter target)
		{
			Dictionary<string, string> pattern = Tables.Rows("RaidBossPatternData").FirstOrDefault();
			if (pattern == null)
			{
				return;
			}
			short[] tiles = pattern["tile_num"].Split(',').Select(short.Parse).ToArray();
			ByteArray warn = new ByteArray();
			warn.WriteByte(RAID_BOSS_PATTERN_COUNT_TILE);
			warn.WriteInt(pattern.Int("pattern_id"));
			warn.WriteInt(0);
			warn.WriteShort(2);
			warn.WriteShort((short)tiles.Length);
			foreach (short tile in tiles) warn.WriteShort(tile);
			warn.WriteInt(0);
			warn.WriteByte(0);
			ByteArray hit = new ByteArray();
			hit.WriteByte(RAID_BOSS_DAMAGE_REAPPER);
			hit.WriteInt(pattern.Int("pattern_id"));
			hit.WriteByte(1);
			hit.WriteInt(target.Id);
			hit.WriteInt(Math.Max(1, room.BossDamage * pattern.Int("damage_rate") / 100));
			hit.WriteShort(0);
			foreach (ByteArray data in new[] { warn, hit })
			{
				SFSObject message = SFSObject.NewInstance();
				message.PutByteArray("1", data);
				foreach (Session member in room.Members)
				{
					member.SendExtension(RESULT_MONSTER_SENDDATA, message);
				}
			}
		}

		/// <summary>The member leaves its room (the others get RESULT_OUT_DUNGEON_USER "1" its character); an empty room closes.</summary>
		public ISFSObject OutDungeonRoom(Session session, ISFSObject request)
		{
			leaveDungeonRoom(session);
			return Success();
		}

		private void leaveDungeonRoom(Session session)
		{
			DungeonRoom room = state.DungeonRoomOf(session);
			if (room == null)
			{
				return;
			}
			room.Members.Remove(session);
			room.Loaded.Remove(session);
			if (room.Members.Count == 0)
			{
				state.DungeonRooms.Remove(room.Index);
				return;
			}
			SFSObject push = SFSObject.NewInstance();
			push.PutInt("1", session.Account.Playing.Id);
			foreach (Session member in room.Members)
			{
				member.SendExtension(RESULT_OUT_DUNGEON_USER, push);
			}
		}

		/// <summary>Sends a room message to the room's other members (with toAll to the sender too).</summary>
		private void toDungeonRoom(Session session, string cmd, ISFSObject message, bool toAll)
		{
			DungeonRoom room = state.DungeonRoomOf(session);
			if (room == null)
			{
				return;
			}
			foreach (Session member in room.Members)
			{
				if (toAll || member != session) member.SendExtension(cmd, message);
			}
		}

		/// <summary>The user playing the character, or null when it is not online.</summary>
		private Session sessionOf(ServerCharacter character)
		{
			return state.Users.Values.FirstOrDefault(s => s.Account != null && s.Account.Playing == character);
		}

		/// <summary>The job's basic attack at the character's level, as the client's status works it out (BaseCharacterStatusData).</summary>
		private static int basicAttack(ServerCharacter c)
		{
			Dictionary<string, string> row = Tables.Rows("CharStatusData").FirstOrDefault(r => r.Int("job") == c.Job && r.Int("level") == c.Level);
			if (row == null)
			{
				return 1;
			}
			float str = row.Int("str"), inte = row.Int("inte"), dex = row.Int("dex"), con = row.Int("con");
			float first = c.Job <= 2 ? str : c.Job <= 4 ? inte : dex;
			float second = c.Job <= 2 ? con : c.Job <= 4 ? dex : con;
			return (int)(first + second / 3f + (first + second) / 4f + 0.5f);
		}
	}
}
