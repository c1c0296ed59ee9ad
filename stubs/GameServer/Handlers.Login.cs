// Plain stand-in for the game's SmartFox server: the handlers of the first login steps. Each reply
// carries the fields the client's readers take from it.
using System;
using Sfs2X.Entities.Data;

namespace GameServer
{
	public partial class Handlers
	{
		public const string LOGIN_SERVER_INFO = "1";
		public const string RESOURCE_VERSION = "3";
		public const string SERVER_TIME = "4";

		private void registerLogin()
		{
			Set(LOGIN_SERVER_INFO, LoginServerInfo);
			Set(RESOURCE_VERSION, ResourceVersion);
			Set(SERVER_TIME, ServerTime);
		}

		/// <summary>
		/// The game server to use, as DServerInfo.SetData reads it: "1" address (utf), "2" port (int),
		/// "3" update key (int), "4" zone index (int). The address and port are the ones this
		/// connection reached, since this server plays both the login and the game server.
		/// </summary>
		public ISFSObject LoginServerInfo(Session session, ISFSObject request)
		{
			SFSObject reply = Success();
			reply.PutUtfString("1", session.LocalAddress);
			reply.PutInt("2", session.LocalPort);
			reply.PutInt("3", state.UpdateKey);
			reply.PutInt("4", state.ZoneIndex);
			return reply;
		}

		/// <summary>
		/// The data versions, under "1" as an array of what DResourceVersion reads: "1" data type
		/// (byte), "2" version (short), "3" server only (byte 0/1).
		/// </summary>
		public ISFSObject ResourceVersion(Session session, ISFSObject request)
		{
			SFSArray versions = SFSArray.NewInstance();
			foreach (ResourceVersion version in state.ResourceVersions)
			{
				SFSObject entry = SFSObject.NewInstance();
				entry.PutByte("1", version.DataType);
				entry.PutShort("2", version.Version);
				entry.PutByte("3", version.ServerOnly ? (byte)1 : (byte)0);
				versions.AddSFSObject(entry);
			}
			SFSObject reply = Success();
			reply.PutSFSArray("1", versions);
			return reply;
		}

		/// <summary>The server's clock as DailyCheckManager.onServerTime reads it: "1" year (short), "2".."6" month, day, hour, minute, second (bytes).</summary>
		public ISFSObject ServerTime(Session session, ISFSObject request)
		{
			DateTime now = state.Clock();
			SFSObject reply = Success();
			reply.PutShort("1", (short)now.Year);
			reply.PutByte("2", (byte)now.Month);
			reply.PutByte("3", (byte)now.Day);
			reply.PutByte("4", (byte)now.Hour);
			reply.PutByte("5", (byte)now.Minute);
			reply.PutByte("6", (byte)now.Second);
			return reply;
		}
	}
}
