// Plain stand-in for the game's SmartFox server: chat. A character on line is in one world chat
// channel; a line goes to the others in its channel, a town line to the others in its town room,
// a whisper to the character of that name if it is on line (else WHISPERCHAT_FAIL).
using System.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
	public partial class ServerState
	{
		/// <summary>World chat channels (1 to this many) and the members one takes.</summary>
		public int ChatChannelCount = 10;
		public int ChatChannelCapacity = 100;

		/// <summary>The notice a character gets on joining a chat channel.</summary>
		public string ChatNotice = "Welcome! Be kind to each other in the chat.";
	}

	public partial class Handlers
	{
		public const string REQUEST_JOIN_CHANNEL_CHAT = "120";
		public const string REQUEST_CHANNEL_CHAT_MSG = "121";
		public const string REQUEST_CHAT_WHISPER_MSG = "123";
		public const string RESULT_CHAT_WISPER_MSG = "124";
		public const string REQUEST_TOWN_ROOM_CHAT = "133";

		public const byte WHISPERCHAT_FAIL = 49;

		public const string CHAT_GROUP = "chat";

		private void registerChat()
		{
			Set(REQUEST_JOIN_CHANNEL_CHAT, JoinChannelChat);
			Set(REQUEST_CHANNEL_CHAT_MSG, ChannelChatMsg);
			Set(REQUEST_TOWN_ROOM_CHAT, TownRoomChat);
			Set(REQUEST_CHAT_WHISPER_MSG, ChatWhisperMsg);
		}

		/// <summary>
		/// Request "1" a channel number, 0 for any with space. The character leaves its channel;
		/// reply "1" the channel joined (0 when there is no such channel or it is full: then it is in
		/// none), "2" the notice.
		/// </summary>
		public ISFSObject JoinChannelChat(Session session, ISFSObject request)
		{
			int asked = request.GetInt("1");
			int channel = asked != 0 ? asked : Enumerable.Range(1, state.ChatChannelCount).FirstOrDefault(n => chatRoom(n).Members.Count < state.ChatChannelCapacity);
			if (channel < 1 || channel > state.ChatChannelCount || chatRoom(channel).Members.Count(m => m != session) >= state.ChatChannelCapacity)
			{
				channel = 0;
			}
			foreach (ServerRoom old in session.Rooms.Where(r => r.GroupId == CHAT_GROUP && r.Name != "chat" + channel).ToArray())
			{
				session.Server.LeaveRoom(session, old);
			}
			if (channel != 0 && !chatRoom(channel).Members.Contains(session))
			{
				session.Server.JoinRoom(session, chatRoom(channel));
			}
			SFSObject reply = Success();
			reply.PutInt("1", channel);
			reply.PutUtfString("2", state.ChatNotice);
			return reply;
		}

		/// <summary>Request "1" the line: the others in the sender's channel get "1" its character id, "2" name, "3" the line. No reply.</summary>
		public ISFSObject ChannelChatMsg(Session session, ISFSObject request)
		{
			ServerRoom channel = session.Rooms.FirstOrDefault(r => r.GroupId == CHAT_GROUP);
			if (channel != null && session.Account.Playing != null)
			{
				sendToOthers(session, channel, REQUEST_CHANNEL_CHAT_MSG, line(session, request.GetUtfString("1")));
			}
			return null;
		}

		/// <summary>Request "3" the line: the others in the sender's town room get "1" its character id, "2" name, "3" the line. No reply.</summary>
		public ISFSObject TownRoomChat(Session session, ISFSObject request)
		{
			TownMember me;
			if (state.TownMembers.TryGetValue(session, out me))
			{
				sendToOthers(session, me.Room, REQUEST_TOWN_ROOM_CHAT, line(session, request.GetUtfString("3")));
			}
			return null;
		}

		/// <summary>
		/// Request "1" the line, "3" the name of whom it is for: that character, on line, gets
		/// RESULT_CHAT_WISPER_MSG with "1" the sender's id, "2" name, "3" the line (no reply);
		/// WHISPERCHAT_FAIL when nobody of that name is on line.
		/// </summary>
		public ISFSObject ChatWhisperMsg(Session session, ISFSObject request)
		{
			string name = request.GetUtfString("3");
			Session to = state.Users.Values.FirstOrDefault(s => s != session && s.Account != null && s.Account.Playing != null && string.Equals(s.Account.Playing.Name, name, System.StringComparison.OrdinalIgnoreCase));
			if (to == null || session.Account.Playing == null)
			{
				return Result(WHISPERCHAT_FAIL);
			}
			to.SendExtension(RESULT_CHAT_WISPER_MSG, line(session, request.GetUtfString("1")));
			return null;
		}

		/// <summary>The world chat channel of that number, made on its first use.</summary>
		private ServerRoom chatRoom(int channel)
		{
			string name = "chat" + channel;
			ServerRoom room = state.FindRoom(name);
			if (room == null)
			{
				room = state.CreateRoom(name, CHAT_GROUP);
				room.RemoveWhenEmpty = false;
			}
			return room;
		}

		/// <summary>A chat line as the client's handlers read it: "1" the sender's character id, "2" its name, "3" the line.</summary>
		private static SFSObject line(Session session, string text)
		{
			SFSObject o = SFSObject.NewInstance();
			o.PutInt("1", session.Account.Playing.Id);
			o.PutUtfString("2", session.Account.Playing.Name);
			o.PutUtfString("3", text);
			return o;
		}
	}
}
