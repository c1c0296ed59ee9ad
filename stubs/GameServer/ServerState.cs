// Plain stand-in for the game's SmartFox server: the state it keeps in memory (users online,
// rooms, accounts by user name) and the settings its replies read. Handlers run under Sync.
using System;
using System.Collections.Generic;
using Sfs2X.Entities;

namespace GameServer
{
	public partial class ServerState
	{
		public readonly object Sync = new object();

		private int lastUserId;
		private int lastRoomId;

		/// <summary>Logged-in users by user id.</summary>
		public readonly Dictionary<int, Session> Users = new Dictionary<int, Session>();

		public readonly Dictionary<int, ServerRoom> Rooms = new Dictionary<int, ServerRoom>();

		public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();

		/// <summary>The server's clock (SERVER_TIME); a test may fix it.</summary>
		public Func<DateTime> Clock = () => DateTime.Now;

		/// <summary>LOGIN_SERVER_INFO "3".</summary>
		public int UpdateKey;

		/// <summary>LOGIN_SERVER_INFO "4".</summary>
		public int ZoneIndex;

		/// <summary>RESOURCE_VERSION: the data versions the server announces; none means nothing to download.</summary>
		public readonly List<ResourceVersion> ResourceVersions = new List<ResourceVersion>();

		public int NextUserId()
		{
			return ++lastUserId;
		}

		public ServerRoom CreateRoom(string name, string groupId)
		{
			ServerRoom room = new ServerRoom(++lastRoomId, name, groupId);
			Rooms[room.Id] = room;
			return room;
		}

		public ServerRoom FindRoom(string name)
		{
			foreach (ServerRoom room in Rooms.Values)
			{
				if (room.Name == name) return room;
			}
			return null;
		}

		public Account GetAccount(string userName)
		{
			Account account;
			if (!Accounts.TryGetValue(userName, out account))
			{
				account = new Account(userName);
				Accounts[userName] = account;
			}
			return account;
		}
	}

	/// <summary>What the server keeps for one user name across connections.</summary>
	public partial class Account
	{
		public Account(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}

	public class ServerRoom
	{
		public ServerRoom(int id, string name, string groupId)
		{
			Id = id;
			Name = name;
			GroupId = groupId;
			RemoveWhenEmpty = true;
			Members = new List<Session>();
		}

		public int Id { get; private set; }
		public string Name { get; private set; }
		public string GroupId { get; private set; }
		public bool IsGame { get; set; }
		public int MaxUsers { get; set; }
		public bool RemoveWhenEmpty { get; set; }
		public List<Session> Members { get; private set; }
		/// <summary>Runs after a member has left (by request, logout or a closed connection).</summary>
		public Action<Session> Left { get; set; }

		/// <summary>The room as the client sees it, with its users.</summary>
		public Room ToClientRoom()
		{
			SFSRoom room = new SFSRoom(Id, Name, GroupId);
			room.IsGame = IsGame;
			room.MaxUsers = MaxUsers;
			foreach (Session member in Members)
			{
				room.AddUser(new SFSUser(member.User.Id, member.User.Name));
			}
			return room;
		}
	}

	/// <summary>One entry of RESOURCE_VERSION: a data type, its version, whether only the server uses it.</summary>
	public class ResourceVersion
	{
		public byte DataType;
		public short Version;
		public bool ServerOnly;
	}
}
