// Plain stand-in for the game's SmartFox server: a character's guild, as far as the client asks for
// it (its own guild and the guild chat). No guild is founded or joined here (nothing in the game opens
// the guild screens); a guild is set in the server's state.
using System.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
	public partial class ServerCharacter
	{
		/// <summary>The character's guild (0 for none), its name and the character's rank in it (GuildManager.E_GuildPosition).</summary>
		public int GuildId;
		public string GuildName;
		public byte GuildPosition;
	}

	public partial class Handlers
	{
		public const string GUILD_MY = "233";
		public const string GUILD_CHAT_MSG = "241";

		public const byte CHAR_GUILD_NOT_FOUND = 70;

		private void registerGuild()
		{
			Set(GUILD_MY, GuildMy);
			Set(GUILD_CHAT_MSG, GuildChat);
		}

		/// <summary>Reply "1" the playing character's guild, "2" its rank there; CHAR_GUILD_NOT_FOUND without a guild.</summary>
		public ISFSObject GuildMy(Session session, ISFSObject request)
		{
			ServerCharacter c = session.Account.Playing;
			if (c == null || c.GuildId == 0)
			{
				return Result(CHAR_GUILD_NOT_FOUND);
			}
			SFSObject reply = Success();
			reply.PutInt("1", c.GuildId);
			reply.PutByte("2", c.GuildPosition);
			return reply;
		}

		/// <summary>
		/// Request "1" the message. It goes to the other members of the guild online as "1" the
		/// sender's id, "2" name, "3" message; the sender gets CHAR_GUILD_NOT_FOUND without a guild.
		/// </summary>
		public ISFSObject GuildChat(Session session, ISFSObject request)
		{
			ServerCharacter me = session.Account.Playing;
			if (me == null || me.GuildId == 0)
			{
				return Result(CHAR_GUILD_NOT_FOUND);
			}
			SFSObject message = Success();
			message.PutInt("1", me.Id);
			message.PutUtfString("2", me.Name);
			message.PutUtfString("3", request.GetUtfString("1"));
			foreach (Session other in state.Users.Values.Where(s => s != session && s.Account != null && s.Account.Playing != null && s.Account.Playing.GuildId == me.GuildId))
			{
				other.SendExtension(GUILD_CHAT_MSG, message);
			}
			return null;
		}
	}
}
