// Plain stand-in for the game's SmartFox server, its core: listens on 127.0.0.1, gives each
// connection a Session on its own thread, and answers login, logout, room and extension requests.
// Requests are handled one at a time under ServerState.Sync. A test starts it on a free port
// (Start(0), then Port) and stops it with Stop or Dispose.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace GameServer
{
	public class Server : IDisposable
	{
		/// <summary>SFS login error codes the client knows (SFSCustom.LoginError) and the room errors of this stand-in.</summary>
		public static class ErrorCodes
		{
			public const short ALREADY_LOGGED_IN = 1;
			public const short DUPLICATE_LOGIN = 6;
			public const short NOT_LOGGED_IN = 10;
			public const short ROOM_NOT_FOUND = 19;
			public const short ROOM_FULL = 20;
			public const short ALREADY_IN_ROOM = 21;
		}

		private readonly ServerState state;
		private readonly Handlers handlers;
		private readonly List<Session> sessions = new List<Session>();
		private TcpListener listener;
		private Thread acceptThread;
		private volatile bool running;

		public Server() : this(new ServerState())
		{
		}

		public Server(ServerState state)
		{
			this.state = state;
			this.handlers = new Handlers(state);
			this.handlers.Log = WriteLog;
			Log = text => Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + text);
		}

		public ServerState State
		{
			get { return state; }
		}

		/// <summary>The extension handlers, keyed by the request's command string.</summary>
		public Handlers Handlers
		{
			get { return handlers; }
		}

		/// <summary>Where log lines go; null for none.</summary>
		public Action<string> Log { get; set; }

		public IPAddress Address
		{
			get { return IPAddress.Loopback; }
		}

		/// <summary>The port listened on (the free one picked when Start was given 0).</summary>
		public int Port { get; private set; }

		public void Start(int port)
		{
			if (running)
			{
				throw new InvalidOperationException("The server is already running");
			}
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			running = true;
			acceptThread = new Thread(acceptLoop);
			acceptThread.IsBackground = true;
			acceptThread.Name = "GameServer accept";
			acceptThread.Start();
		}

		public void Stop()
		{
			if (!running)
			{
				return;
			}
			running = false;
			listener.Stop();
			acceptThread.Join();
			Session[] open;
			lock (sessions)
			{
				open = sessions.ToArray();
			}
			foreach (Session session in open)
			{
				session.Close();
			}
			foreach (Session session in open)
			{
				session.Join();
			}
		}

		public void Dispose()
		{
			Stop();
		}

		internal void WriteLog(string text)
		{
			Action<string> log = Log;
			if (log != null) log(text);
		}

		private void acceptLoop()
		{
			while (running)
			{
				TcpClient client;
				try
				{
					client = listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					break;
				}
				client.NoDelay = true;
				Session session = new Session(this, client);
				lock (sessions)
				{
					sessions.Add(session);
				}
				WriteLog("connection " + session.Id + " from " + client.Client.RemoteEndPoint);
				session.Start();
			}
		}

		// ---- called from the session threads ----

		internal void Receive(Session session, ISFSObject msg)
		{
			short action = SFSWire.GetAction(msg);
			ISFSObject p = SFSWire.GetParams(msg);
			lock (state.Sync)
			{
				try
				{
					switch (action)
					{
						case SFSWire.LOGIN: login(session, p); break;
						case SFSWire.LOGOUT: logout(session); break;
						case SFSWire.JOIN_ROOM: joinRoom(session, p); break;
						case SFSWire.LEAVE_ROOM: leaveRoom(session, p); break;
						case SFSWire.PUBLIC_MESSAGE: publicMessage(session, p); break;
						case SFSWire.EXTENSION: extension(session, p); break;
						default: WriteLog("connection " + session.Id + ": unknown action " + action); break;
					}
				}
				catch (Exception e)
				{
					// A malformed request is logged and dropped; the connection stays.
					WriteLog("connection " + session.Id + ": request " + action + " failed: " + e.Message);
				}
			}
		}

		internal void Closed(Session session)
		{
			lock (state.Sync)
			{
				if (session.User != null)
				{
					leaveAllRooms(session);
					state.Users.Remove(session.User.Id);
					WriteLog("user " + session.User.Name + " gone");
					session.User = null;
				}
			}
			lock (sessions)
			{
				sessions.Remove(session);
			}
		}

		private static SFSObject error(short code, string message)
		{
			SFSObject p = SFSObject.NewInstance();
			p.PutShort(SFSWire.KEY_ERROR_CODE, code);
			p.PutUtfString(SFSWire.KEY_ERROR_MESSAGE, message);
			return p;
		}

		private void login(Session session, ISFSObject p)
		{
			if (session.User != null)
			{
				session.Send(SFSWire.LOGIN, error(ErrorCodes.ALREADY_LOGGED_IN, "Already logged in as " + session.User.Name));
				return;
			}
			string zone = p.GetUtfString(SFSWire.KEY_ZONE) ?? string.Empty;
			string name = p.GetUtfString(SFSWire.KEY_USER_NAME) ?? string.Empty;
			int id = state.NextUserId();
			if (name.Length == 0)
			{
				name = "Guest#" + id;
			}
			foreach (Session other in state.Users.Values)
			{
				if (other.User.Name == name)
				{
					WriteLog("login refused: " + name + " is already logged in");
					session.Send(SFSWire.LOGIN, error(ErrorCodes.DUPLICATE_LOGIN, "User " + name + " is already logged in"));
					return;
				}
			}
			session.User = new Sfs2X.Entities.SFSUser(id, name);
			session.Zone = zone;
			session.LoginParams = p.GetSFSObject(SFSWire.KEY_PARAMS) ?? SFSObject.NewInstance();
			session.Account = state.GetAccount(name);
			state.Users[id] = session;
			WriteLog("login " + name + " (user " + id + ", zone '" + zone + "')");

			SFSObject reply = SFSObject.NewInstance();
			reply.PutUtfString(SFSWire.KEY_ZONE, zone);
			reply.PutSFSObject(SFSWire.KEY_USER, SFSWire.UserToSFSObject(session.User));
			reply.PutSFSObject(SFSWire.KEY_PARAMS, SFSObject.NewInstance());
			session.Send(SFSWire.LOGIN, reply);
		}

		private void logout(Session session)
		{
			if (session.User == null)
			{
				return;
			}
			leaveAllRooms(session);
			state.Users.Remove(session.User.Id);
			WriteLog("logout " + session.User.Name);
			session.User = null;
			session.Account = null;
			SFSObject reply = SFSObject.NewInstance();
			reply.PutUtfString(SFSWire.KEY_ZONE, session.Zone ?? string.Empty);
			session.Send(SFSWire.LOGOUT, reply);
		}

		private void joinRoom(Session session, ISFSObject p)
		{
			if (session.User == null)
			{
				session.Send(SFSWire.JOIN_ROOM, error(ErrorCodes.NOT_LOGGED_IN, "Log in before joining a room"));
				return;
			}
			ServerRoom room;
			if (p.ContainsKey(SFSWire.KEY_ROOM_NAME))
			{
				string name = p.GetUtfString(SFSWire.KEY_ROOM_NAME);
				// A room name that is not found is created here as a new room of group "default"
				// and joined. SmartFoxServer instead answers a join to a room that does not exist
				// with an error.
				room = state.FindRoom(name) ?? state.CreateRoom(name, "default");
			}
			else
			{
				int id = p.GetInt(SFSWire.KEY_ROOM_ID);
				if (!state.Rooms.TryGetValue(id, out room))
				{
					session.Send(SFSWire.JOIN_ROOM, error(ErrorCodes.ROOM_NOT_FOUND, "Room " + id + " not found"));
					return;
				}
			}
			if (room.Members.Contains(session))
			{
				session.Send(SFSWire.JOIN_ROOM, error(ErrorCodes.ALREADY_IN_ROOM, "Already in room " + room.Name));
				return;
			}
			if (room.MaxUsers > 0 && room.Members.Count >= room.MaxUsers)
			{
				session.Send(SFSWire.JOIN_ROOM, error(ErrorCodes.ROOM_FULL, "Room " + room.Name + " is full"));
				return;
			}
			int leave = p.ContainsKey(SFSWire.KEY_ROOM_TO_LEAVE) ? p.GetInt(SFSWire.KEY_ROOM_TO_LEAVE) : -1;
			ServerRoom old;
			if (leave >= 0 && state.Rooms.TryGetValue(leave, out old) && old.Members.Contains(session))
			{
				LeaveRoom(session, old);
			}
			JoinRoom(session, room);
		}

		/// <summary>Puts the session in the room: ROOM_JOIN to it, USER_ENTER_ROOM to the others there.</summary>
		public void JoinRoom(Session session, ServerRoom room)
		{
			room.Members.Add(session);
			session.Rooms.Add(room);
			SFSObject reply = SFSObject.NewInstance();
			reply.PutSFSObject(SFSWire.KEY_ROOM, SFSWire.RoomToSFSObject(room.ToClientRoom()));
			session.Send(SFSWire.JOIN_ROOM, reply);
			SFSObject enter = SFSObject.NewInstance();
			enter.PutInt(SFSWire.KEY_ROOM, room.Id);
			enter.PutSFSObject(SFSWire.KEY_USER, SFSWire.UserToSFSObject(session.User));
			foreach (Session other in room.Members)
			{
				if (other != session) other.Send(SFSWire.USER_ENTER_ROOM, enter);
			}
			WriteLog(session.User.Name + " joined room " + room.Name);
		}

		/// <summary>Takes the session out of the room: USER_EXIT_ROOM to everyone who was there, itself included; then the room's Left runs.</summary>
		public void LeaveRoom(Session session, ServerRoom room)
		{
			SFSObject exit = SFSObject.NewInstance();
			exit.PutInt(SFSWire.KEY_ROOM, room.Id);
			exit.PutInt(SFSWire.KEY_USER, session.User.Id);
			foreach (Session member in room.Members)
			{
				member.Send(SFSWire.USER_EXIT_ROOM, exit);
			}
			room.Members.Remove(session);
			session.Rooms.Remove(room);
			if (room.Left != null) room.Left(session);
			if (room.Members.Count == 0 && room.RemoveWhenEmpty)
			{
				state.Rooms.Remove(room.Id);
			}
			WriteLog(session.User.Name + " left room " + room.Name);
		}

		private void leaveAllRooms(Session session)
		{
			foreach (ServerRoom room in session.Rooms.ToArray())
			{
				LeaveRoom(session, room);
			}
		}

		private void leaveRoom(Session session, ISFSObject p)
		{
			ServerRoom room;
			if (session.User != null && state.Rooms.TryGetValue(p.GetInt(SFSWire.KEY_ROOM), out room) && room.Members.Contains(session))
			{
				LeaveRoom(session, room);
			}
		}

		private void publicMessage(Session session, ISFSObject p)
		{
			ServerRoom room;
			if (session.User == null || !state.Rooms.TryGetValue(p.GetInt(SFSWire.KEY_ROOM), out room) || !room.Members.Contains(session))
			{
				WriteLog("public message dropped: sender not in the room");
				return;
			}
			SFSObject msg = SFSObject.NewInstance();
			msg.PutInt(SFSWire.KEY_ROOM, room.Id);
			msg.PutInt(SFSWire.KEY_USER, session.User.Id);
			msg.PutUtfString(SFSWire.KEY_MESSAGE, p.GetUtfString(SFSWire.KEY_MESSAGE));
			if (p.ContainsKey(SFSWire.KEY_PARAMS))
			{
				msg.PutSFSObject(SFSWire.KEY_PARAMS, p.GetSFSObject(SFSWire.KEY_PARAMS));
			}
			foreach (Session member in room.Members)
			{
				member.Send(SFSWire.PUBLIC_MESSAGE, msg);
			}
		}

		private void extension(Session session, ISFSObject p)
		{
			string cmd = p.GetUtfString(SFSWire.KEY_CMD);
			int roomId = p.ContainsKey(SFSWire.KEY_ROOM) ? p.GetInt(SFSWire.KEY_ROOM) : -1;
			ISFSObject request = p.GetSFSObject(SFSWire.KEY_PARAMS) ?? SFSObject.NewInstance();
			ISFSObject reply;
			if (session.User == null)
			{
				WriteLog("connection " + session.Id + ": command " + cmd + " before login");
				reply = Handlers.Fail();
			}
			else
			{
				reply = handlers.Handle(session, cmd, request);
			}
			if (reply != null)
			{
				WriteLog((session.User == null ? "connection " + session.Id : session.User.Name) + ": command " + cmd + " -> result " + (reply.ContainsKey(Handlers.RESULT) ? Convert.ToString(reply.GetData(Handlers.RESULT).Data) : "-"));
				session.SendExtension(cmd, reply, roomId);
			}
		}
	}
}
