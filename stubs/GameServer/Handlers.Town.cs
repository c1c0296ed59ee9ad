// Plain stand-in for the game's SmartFox server: the town rooms. A character entering the town joins
// a town room (channel) and gets the members already there; the others are told who came, where
// each one moves, what each one sends the room (dash, place, attacks, emoticons), what it now wears
// and who left. A member is shown as MultiTownManager.GetMultiCharacterData reads it.
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
	public partial class ServerState
	{
		/// <summary>The town rooms, in the order a random join fills them; a name is what the town chat tab shows.</summary>
		public readonly string[] TownNames = { "Ruby", "Jade", "Opal" };

		/// <summary>Members one town room takes.</summary>
		public int TownRoomCapacity = 20;

		/// <summary>Where each member of a town room stands and what it is doing, by its connection.</summary>
		public readonly Dictionary<Session, TownMember> TownMembers = new Dictionary<Session, TownMember>();
	}

	/// <summary>A member of a town room: its place (from its last move), facing and enter type (MultiTownManager.eEnterType).</summary>
	public class TownMember
	{
		public ServerRoom Room;
		public float X, Y, Z, Dir;
		public byte EnterType;
	}

	public partial class Handlers
	{
		public const string REQUEST_JOIN_ROOM_USER = "114";
		public const string REQUEST_JOIN_TOWN_ROOM = "117";
		public const string REQUEST_TOWN_ROOM_ALLSEND = "118";
		public const string REQUEST_TOWN_ROOM_MOVE_USER = "119";
		public const string REQUEST_TOWN_ROOM_ENTER = "126";
		public const string REQUEST_OUT_TOWN_ROOM = "128";
		public const string RESULT_ENTER_TYPE = "129";
		public const string RESULT_CHANGE_CHAR_EQUIP = "130";
		public const string REQUEST_CHANGE_TOWN_ROOM_WITHNAME = "134";

		/// <summary>ResultCode keys of the town rooms.</summary>
		public const byte OUT_CHROOM_OK = 52;
		public const byte NOT_FIND_TOWNROOM = 53;
		public const byte JOIN_TOWNROOM_FAIL = 54;

		public const string TOWN_GROUP = "town";

		/// <summary>ClientRoomMessage.CLIENT2CLIENT_CHARACTER_ENTERTYPE_INFO: a member tells where it went.</summary>
		private const byte ENTERTYPE_INFO = 1;

		private void registerTown()
		{
			Set(REQUEST_JOIN_TOWN_ROOM, JoinTownRoom);
			Set(REQUEST_TOWN_ROOM_ENTER, TownRoomEnter);
			Set(REQUEST_OUT_TOWN_ROOM, OutTownRoom);
			Set(REQUEST_TOWN_ROOM_MOVE_USER, TownRoomMoveUser);
			Set(REQUEST_TOWN_ROOM_ALLSEND, TownRoomAllSend);
			Set(REQUEST_CHANGE_TOWN_ROOM_WITHNAME, ChangeTownRoomWithName);
		}

		/// <summary>
		/// Joins the first town room with space (JOIN_TOWNROOM_FAIL when all are full; FAIL with no
		/// character playing). Reply "1" channel number, "2" {"in": the other members}, "3" the
		/// room's name; the others get REQUEST_JOIN_ROOM_USER with the new member.
		/// </summary>
		public ISFSObject JoinTownRoom(Session session, ISFSObject request)
		{
			if (session.Account.Playing == null)
			{
				return Fail();
			}
			string name = state.TownNames.FirstOrDefault(n => townRoom(n).Members.Count(m => m != session) < state.TownRoomCapacity);
			if (name == null)
			{
				return Result(JOIN_TOWNROOM_FAIL);
			}
			return joinTown(session, townRoom(name));
		}

		/// <summary>Back in the town from elsewhere: reply "1" {"in": the other members}; they get RESULT_ENTER_TYPE (0, the town).</summary>
		public ISFSObject TownRoomEnter(Session session, ISFSObject request)
		{
			TownMember me;
			if (!state.TownMembers.TryGetValue(session, out me))
			{
				return Fail();
			}
			me.EnterType = 0;
			SFSObject type = SFSObject.NewInstance();
			type.PutInt("1", session.Account.Playing.Id);
			type.PutByte("2", me.EnterType);
			sendToOthers(session, me.Room, RESULT_ENTER_TYPE, type);
			SFSObject reply = Success();
			reply.PutSFSObject("1", members(me.Room, session));
			return reply;
		}

		/// <summary>Leaves the town room; the others get REQUEST_OUT_TOWN_ROOM with OUT_CHROOM_OK and "1" who left.</summary>
		public ISFSObject OutTownRoom(Session session, ISFSObject request)
		{
			TownMember me;
			if (!state.TownMembers.TryGetValue(session, out me))
			{
				return Fail();
			}
			session.Server.LeaveRoom(session, me.Room);
			return Success();
		}

		/// <summary>
		/// Request "1" character id, "2" the steps (x, y, z in thousandths), "3" the move counter:
		/// passed on to the other members as it came; the member stands at the last step. No reply.
		/// </summary>
		public ISFSObject TownRoomMoveUser(Session session, ISFSObject request)
		{
			TownMember me;
			if (!state.TownMembers.TryGetValue(session, out me))
			{
				return null;
			}
			short[] steps = request.GetShortArray("2");
			if (steps != null && steps.Length >= 3)
			{
				me.X = steps[steps.Length - 3] / 1000f;
				me.Y = steps[steps.Length - 2] / 1000f;
				me.Z = steps[steps.Length - 1] / 1000f;
			}
			sendToOthers(session, me.Room, REQUEST_TOWN_ROOM_MOVE_USER, request);
			return null;
		}

		/// <summary>
		/// Request "1" character id, "2" the kind (ClientRoomMessage), then its values: returned to
		/// every member as it came; where the sender says it went (enter type "3") is kept. No reply.
		/// </summary>
		public ISFSObject TownRoomAllSend(Session session, ISFSObject request)
		{
			TownMember me;
			if (!state.TownMembers.TryGetValue(session, out me))
			{
				return null;
			}
			if (request.GetByte("2") == ENTERTYPE_INFO)
			{
				me.EnterType = (byte)request.GetInt("3");
			}
			foreach (Session member in me.Room.Members)
			{
				member.SendExtension(REQUEST_TOWN_ROOM_ALLSEND, request);
			}
			return null;
		}

		/// <summary>
		/// Request "1" a town's name: NOT_FIND_TOWNROOM for no such town, JOIN_TOWNROOM_FAIL when it
		/// is full. The member moves there: the reply "3" the name, then REQUEST_JOIN_TOWN_ROOM as
		/// for a join; the old room's members see it leave, the new one's see it come.
		/// </summary>
		public ISFSObject ChangeTownRoomWithName(Session session, ISFSObject request)
		{
			string name = state.TownNames.FirstOrDefault(n => n == request.GetUtfString("1"));
			if (name == null || session.Account.Playing == null)
			{
				return Result(NOT_FIND_TOWNROOM);
			}
			ServerRoom room = townRoom(name);
			if (room.Members.Count(m => m != session) >= state.TownRoomCapacity)
			{
				return Result(JOIN_TOWNROOM_FAIL);
			}
			SFSObject reply = Success();
			reply.PutUtfString("3", name);
			session.SendExtension(REQUEST_CHANGE_TOWN_ROOM_WITHNAME, reply);
			session.SendExtension(REQUEST_JOIN_TOWN_ROOM, joinTown(session, room));
			return null;
		}

		/// <summary>What a member wears changed: the others in its town room get RESULT_CHANGE_CHAR_EQUIP with the member as it is now.</summary>
		public void TownLooksChanged(Session session)
		{
			TownMember me;
			if (state.TownMembers.TryGetValue(session, out me))
			{
				sendToOthers(session, me.Room, RESULT_CHANGE_CHAR_EQUIP, member(session));
			}
		}

		/// <summary>The town room of that name, made on its first use.</summary>
		private ServerRoom townRoom(string name)
		{
			ServerRoom room = state.FindRoom(name);
			if (room == null)
			{
				room = state.CreateRoom(name, TOWN_GROUP);
				room.RemoveWhenEmpty = false;
				room.Left = leftTown;
			}
			return room;
		}

		/// <summary>Puts the member in the room (out of the town room it was in) and tells the others; the join reply.</summary>
		private SFSObject joinTown(Session session, ServerRoom room)
		{
			TownMember old;
			if (state.TownMembers.TryGetValue(session, out old) && old.Room != room)
			{
				session.Server.LeaveRoom(session, old.Room);
			}
			if (!room.Members.Contains(session))
			{
				session.Server.JoinRoom(session, room);
				state.TownMembers[session] = new TownMember { Room = room };
				SFSObject came = SFSObject.NewInstance();
				SFSArray list = SFSArray.NewInstance();
				list.AddSFSObject(member(session));
				came.PutSFSArray("in", list);
				SFSObject push = Success();
				push.PutSFSObject("1", came);
				sendToOthers(session, room, REQUEST_JOIN_ROOM_USER, push);
			}
			SFSObject reply = Success();
			reply.PutInt("1", System.Array.IndexOf(state.TownNames, room.Name) + 1);
			reply.PutSFSObject("2", members(room, session));
			reply.PutUtfString("3", room.Name);
			return reply;
		}

		/// <summary>A member left the town room: the others get REQUEST_OUT_TOWN_ROOM with OUT_CHROOM_OK and "1" its character id.</summary>
		private void leftTown(Session session)
		{
			TownMember me;
			if (!state.TownMembers.TryGetValue(session, out me))
			{
				return;
			}
			state.TownMembers.Remove(session);
			SFSObject push = Result(OUT_CHROOM_OK);
			push.PutInt("1", session.Account.Playing.Id);
			sendToOthers(session, me.Room, REQUEST_OUT_TOWN_ROOM, push);
		}

		private static void sendToOthers(Session session, ServerRoom room, string cmd, ISFSObject message)
		{
			foreach (Session member in room.Members)
			{
				if (member != session) member.SendExtension(cmd, message);
			}
		}

		/// <summary>{"in": the room's members but one}.</summary>
		private SFSObject members(ServerRoom room, Session but)
		{
			SFSArray list = SFSArray.NewInstance();
			foreach (Session other in room.Members)
			{
				if (other != but) list.AddSFSObject(member(other));
			}
			SFSObject o = SFSObject.NewInstance();
			o.PutSFSArray("in", list);
			return o;
		}

		/// <summary>
		/// A member as GetMultiCharacterData reads it: "n" name, "x" "y" "z" place, "D" facing,
		/// "e" enter type, "g" guild, "i" picture, "app" (id, job, gender, HP, SP, state, level,
		/// face, hair, hair colour, four equipped skills), "items" what it wears.
		/// </summary>
		private SFSObject member(Session session)
		{
			ServerCharacter c = session.Account.Playing;
			TownMember place;
			state.TownMembers.TryGetValue(session, out place);
			place = place ?? new TownMember();
			SFSObject o = SFSObject.NewInstance();
			o.PutUtfString("n", c.Name);
			o.PutFloat("x", place.X);
			o.PutFloat("y", place.Y);
			o.PutFloat("z", place.Z);
			o.PutFloat("D", place.Dir);
			o.PutByte("e", place.EnterType);
			o.PutUtfString("g", c.GuildName ?? string.Empty);
			o.PutUtfString("i", string.Empty);
			o.PutIntArray("app", new int[] { c.Id, c.Job, c.Gender, 0, 0, 0, c.Level, c.Face, c.Hair, c.HairColor, 0, 0, 0, 0 });
			SFSArray items = SFSArray.NewInstance();
			foreach (ServerItem item in c.Items.Where(i => i.IsWorn))
			{
				items.AddSFSObject(ItemObject(c, item));
			}
			o.PutSFSArray("items", items);
			return o;
		}
	}
}
