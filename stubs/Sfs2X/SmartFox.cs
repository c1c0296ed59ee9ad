// Replacement for the SmartFox client: connects over TCP to the server stand-in, sends requests as
// frames (Sfs2X.Core.SFSWire), a reader thread queues what comes back, and ProcessEvents() fires
// the events (SFSEvent) on the caller's thread. With ThreadSafeMode off the events fire at once on
// the network thread instead.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace Sfs2X
{
	public class SmartFox
	{
		private sealed class Connection
		{
			public TcpClient Client;
			public NetworkStream Stream;
			public readonly object WriteLock = new object();
			public int Lost;
		}

		private readonly ConcurrentQueue<Action> eventQueue = new ConcurrentQueue<Action>();
		private readonly object dispatchLock = new object();
		private readonly Dictionary<string, EventListenerDelegate> listeners = new Dictionary<string, EventListenerDelegate>();
		private readonly Dictionary<int, SFSRoom> joinedRooms = new Dictionary<int, SFSRoom>();
		private volatile Connection current;
		private volatile bool connected;
		private volatile bool connecting;
		private bool threadSafeMode = true;

		public SmartFox()
		{
		}

		/// <summary>Logs every message sent and received.</summary>
		public bool Debug { get; set; }

		/// <summary>True (the default): events wait in a queue for ProcessEvents. False: they fire on the network thread.</summary>
		public bool ThreadSafeMode
		{
			get { return threadSafeMode; }
			set { threadSafeMode = value; }
		}

		public bool IsConnected
		{
			get { return connected; }
		}

		public string CurrentZone { get; private set; }

		public User MySelf { get; private set; }

		public Room LastJoinedRoom { get; private set; }

		/// <summary>
		/// Looks only among the rooms this client has joined. The SmartFox client's RoomManager
		/// also holds the rooms of the groups it subscribes to, so an id it would resolve for a
		/// room that was not joined gives null here.
		/// </summary>
		public Room GetRoomById(int id)
		{
			SFSRoom room;
			return joinedRooms.TryGetValue(id, out room) ? room : null;
		}

		// ---- listeners ----

		public void AddEventListener(string eventType, EventListenerDelegate listener)
		{
			lock (listeners)
			{
				EventListenerDelegate d;
				listeners.TryGetValue(eventType, out d);
				listeners[eventType] = d + listener;
			}
		}

		public void RemoveAllEventListeners()
		{
			lock (listeners)
			{
				listeners.Clear();
			}
		}

		private void dispatch(string type, Dictionary<string, object> args)
		{
			EventListenerDelegate d;
			lock (listeners)
			{
				listeners.TryGetValue(type, out d);
			}
			if (d != null)
			{
				SFSEvent evt = new SFSEvent(type, args);
				evt.Target = this;
				d(evt);
			}
		}

		/// <summary>Fires the queued events, in arrival order, on the calling thread.</summary>
		public void ProcessEvents()
		{
			Action action;
			while (eventQueue.TryDequeue(out action))
			{
				action();
			}
		}

		private void post(Action action)
		{
			if (threadSafeMode)
			{
				eventQueue.Enqueue(action);
			}
			else
			{
				lock (dispatchLock)
				{
					action();
				}
			}
		}

		// ---- connection ----

		/// <summary>Connects in the background; CONNECTION tells the outcome.</summary>
		public void Connect(string host, int port)
		{
			if (connected || connecting)
			{
				log("Connect ignored: a connection is already active or in progress");
				return;
			}
			if (string.IsNullOrEmpty(host))
			{
				throw new ArgumentException("Connect needs a host", "host");
			}
			if (port <= 0 || port > 65535)
			{
				throw new ArgumentException("Invalid port " + port, "port");
			}
			connecting = true;
			Connection conn = new Connection();
			current = conn;
			Thread thread = new Thread(() => run(conn, host, port));
			thread.IsBackground = true;
			thread.Name = "SmartFox connection " + host + ":" + port;
			thread.Start();
		}

		private void run(Connection conn, string host, int port)
		{
			TcpClient client = new TcpClient();
			try
			{
				client.NoDelay = true;
				client.Connect(host, port);
			}
			catch (Exception e)
			{
				client.Dispose();
				if (current == conn) connecting = false;
				Dictionary<string, object> failed = new Dictionary<string, object>();
				failed["success"] = false;
				failed["error"] = e.Message;
				post(() => dispatch(SFSEvent.CONNECTION, failed));
				return;
			}
			conn.Client = client;
			conn.Stream = client.GetStream();
			if (current != conn || Volatile.Read(ref conn.Lost) != 0)
			{
				client.Dispose();
				return;
			}
			connected = true;
			connecting = false;
			Dictionary<string, object> ok = new Dictionary<string, object>();
			ok["success"] = true;
			post(() => dispatch(SFSEvent.CONNECTION, ok));
			try
			{
				while (true)
				{
					ISFSObject msg = SFSWire.ReadFrame(conn.Stream);
					if (msg == null) break;
					if (Debug) log("IN  " + msg.GetDump(false));
					post(() =>
					{
						if (Volatile.Read(ref conn.Lost) == 0) handleMessage(msg);
					});
				}
			}
			catch (Exception e)
			{
				if (Volatile.Read(ref conn.Lost) == 0) log("Connection error: " + e.Message);
			}
			lose(conn, ClientDisconnectionReason.UNKNOWN);
		}

		private void lose(Connection conn, string reason)
		{
			if (Interlocked.Exchange(ref conn.Lost, 1) != 0)
			{
				return;
			}
			if (conn.Client != null)
			{
				conn.Client.Dispose();
			}
			if (current == conn)
			{
				connected = false;
				connecting = false;
			}
			Dictionary<string, object> args = new Dictionary<string, object>();
			args["reason"] = reason;
			post(() =>
			{
				resetState();
				dispatch(SFSEvent.CONNECTION_LOST, args);
			});
		}

		/// <summary>Closes the connection; CONNECTION_LOST follows with reason "manual".</summary>
		public void Disconnect()
		{
			Connection conn = current;
			if (conn == null || (!connected && !connecting))
			{
				return;
			}
			connected = false;
			connecting = false;
			lose(conn, ClientDisconnectionReason.MANUAL);
		}

		private void resetState()
		{
			MySelf = null;
			LastJoinedRoom = null;
			CurrentZone = null;
			joinedRooms.Clear();
		}

		// ---- sending ----

		/// <summary>Sends a request. Without a connection, or when the request is not valid, it logs and sends nothing.</summary>
		public void Send(IRequest request)
		{
			BaseRequest req = request as BaseRequest;
			if (req == null)
			{
				throw new ArgumentException("Unknown request type", "request");
			}
			Connection conn = current;
			if (!connected || conn == null)
			{
				log("You are not connected. Request cannot be sent: " + request.GetType().Name);
				return;
			}
			ISFSObject parameters;
			try
			{
				parameters = req.BuildParams(this);
			}
			catch (ArgumentException e)
			{
				log(request.GetType().Name + " is not valid: " + e.Message);
				return;
			}
			SFSObject msg = SFSWire.NewMessage(req.Action, parameters);
			if (Debug) log("OUT " + msg.GetDump(false));
			try
			{
				lock (conn.WriteLock)
				{
					SFSWire.WriteFrame(conn.Stream, msg);
				}
			}
			catch (Exception e)
			{
				log("Send failed: " + e.Message);
				lose(conn, ClientDisconnectionReason.UNKNOWN);
			}
		}

		// ---- incoming messages (on the dispatch thread) ----

		private static Dictionary<string, object> errorArgs(ISFSObject p)
		{
			Dictionary<string, object> args = new Dictionary<string, object>();
			args["errorMessage"] = p.GetUtfString(SFSWire.KEY_ERROR_MESSAGE);
			args["errorCode"] = p.GetShort(SFSWire.KEY_ERROR_CODE);
			return args;
		}

		private User knownUser(ISFSObject u)
		{
			int id = u.GetInt("i");
			if (MySelf != null && MySelf.Id == id)
			{
				return MySelf;
			}
			foreach (SFSRoom room in joinedRooms.Values)
			{
				User known = room.GetUserById(id);
				if (known != null) return known;
			}
			return SFSWire.UserFromSFSObject(u, false);
		}

		private void handleMessage(ISFSObject msg)
		{
			short action = SFSWire.GetAction(msg);
			ISFSObject p = SFSWire.GetParams(msg);
			Dictionary<string, object> args = new Dictionary<string, object>();
			switch (action)
			{
				case SFSWire.LOGIN:
					if (p.ContainsKey(SFSWire.KEY_ERROR_CODE))
					{
						dispatch(SFSEvent.LOGIN_ERROR, errorArgs(p));
						return;
					}
					MySelf = SFSWire.UserFromSFSObject(p.GetSFSObject(SFSWire.KEY_USER), true);
					CurrentZone = p.GetUtfString(SFSWire.KEY_ZONE);
					args["user"] = MySelf;
					args["data"] = p.GetSFSObject(SFSWire.KEY_PARAMS) ?? SFSObject.NewInstance();
					args["zone"] = CurrentZone;
					dispatch(SFSEvent.LOGIN, args);
					return;

				case SFSWire.LOGOUT:
					args["zoneName"] = CurrentZone;
					resetState();
					dispatch(SFSEvent.LOGOUT, args);
					return;

				case SFSWire.JOIN_ROOM:
					{
						if (p.ContainsKey(SFSWire.KEY_ERROR_CODE))
						{
							dispatch(SFSEvent.ROOM_JOIN_ERROR, errorArgs(p));
							return;
						}
						ISFSObject r = p.GetSFSObject(SFSWire.KEY_ROOM);
						SFSRoom room = SFSWire.RoomFromSFSObject(r);
						ISFSArray users = SFSWire.RoomUsersFromSFSObject(r);
						for (int i = 0; i < users.Size(); i++)
						{
							room.AddUser(knownUser(users.GetSFSObject(i)));
						}
						joinedRooms[room.Id] = room;
						LastJoinedRoom = room;
						args["room"] = room;
						dispatch(SFSEvent.ROOM_JOIN, args);
						return;
					}

				case SFSWire.USER_ENTER_ROOM:
					{
						SFSRoom room;
						if (!joinedRooms.TryGetValue(p.GetInt(SFSWire.KEY_ROOM), out room)) return;
						User user = knownUser(p.GetSFSObject(SFSWire.KEY_USER));
						room.AddUser(user);
						args["user"] = user;
						args["room"] = room;
						dispatch(SFSEvent.USER_ENTER_ROOM, args);
						return;
					}

				case SFSWire.USER_EXIT_ROOM:
					{
						SFSRoom room;
						if (!joinedRooms.TryGetValue(p.GetInt(SFSWire.KEY_ROOM), out room)) return;
						int userId = p.GetInt(SFSWire.KEY_USER);
						User user = room.GetUserById(userId);
						if (user == null && MySelf != null && MySelf.Id == userId) user = MySelf;
						if (user == null) return;
						room.RemoveUser(user);
						if (user.IsItMe)
						{
							joinedRooms.Remove(room.Id);
							if (LastJoinedRoom == room)
							{
								LastJoinedRoom = null;
								foreach (SFSRoom other in joinedRooms.Values) LastJoinedRoom = other;
							}
						}
						args["user"] = user;
						args["room"] = room;
						dispatch(SFSEvent.USER_EXIT_ROOM, args);
						return;
					}

				case SFSWire.PUBLIC_MESSAGE:
					{
						SFSRoom room;
						joinedRooms.TryGetValue(p.GetInt(SFSWire.KEY_ROOM), out room);
						int senderId = p.GetInt(SFSWire.KEY_USER);
						User sender = room == null ? null : room.GetUserById(senderId);
						args["room"] = room;
						args["sender"] = sender ?? new SFSUser(senderId, string.Empty);
						args["message"] = p.GetUtfString(SFSWire.KEY_MESSAGE);
						args["data"] = p.GetSFSObject(SFSWire.KEY_PARAMS) ?? SFSObject.NewInstance();
						dispatch(SFSEvent.PUBLIC_MESSAGE, args);
						return;
					}

				case SFSWire.EXTENSION:
					{
						int roomId = p.ContainsKey(SFSWire.KEY_ROOM) ? p.GetInt(SFSWire.KEY_ROOM) : -1;
						args["cmd"] = p.GetUtfString(SFSWire.KEY_CMD);
						args["params"] = p.GetSFSObject(SFSWire.KEY_PARAMS) ?? SFSObject.NewInstance();
						args["sourceRoom"] = roomId;
						args["room"] = GetRoomById(roomId);
						dispatch(SFSEvent.EXTENSION_RESPONSE, args);
						return;
					}

				default:
					log("Unknown message action " + action);
					return;
			}
		}

		/// <summary>
		/// Writes straight to standard error with a fixed prefix. The SmartFox client instead sends
		/// its messages through its Logger, which filters them by level and can raise log events.
		/// </summary>
		private static void log(string text)
		{
			Console.Error.WriteLine("[SmartFox] " + text);
		}
	}
}
