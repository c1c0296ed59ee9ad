// Plain stand-in for the game's SmartFox server: one client connection, its reader thread and what
// the server knows of it (the logged-in user, its account, the rooms it is in).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace GameServer
{
	public class Session
	{
		private static int lastId;

		private readonly Server server;
		private readonly TcpClient client;
		private readonly NetworkStream stream;
		private readonly object writeLock = new object();
		private Thread thread;
		private volatile bool closed;

		internal Session(Server server, TcpClient client)
		{
			this.server = server;
			this.client = client;
			this.stream = client.GetStream();
			Id = Interlocked.Increment(ref lastId);
			Rooms = new List<ServerRoom>();
		}

		public int Id { get; private set; }

		/// <summary>The server, for handlers that move the user between rooms or reach other users.</summary>
		public Server Server
		{
			get { return server; }
		}

		/// <summary>The logged-in user; null before login and after logout.</summary>
		public SFSUser User { get; internal set; }

		public string Zone { get; internal set; }

		/// <summary>The parameters the client sent with its login.</summary>
		public ISFSObject LoginParams { get; internal set; }

		/// <summary>The account of the logged-in user name; kept by the server across connections.</summary>
		public Account Account { get; internal set; }

		public List<ServerRoom> Rooms { get; private set; }

		/// <summary>The address the client connected to.</summary>
		public string LocalAddress
		{
			get { return ((IPEndPoint)client.Client.LocalEndPoint).Address.ToString(); }
		}

		public int LocalPort
		{
			get { return ((IPEndPoint)client.Client.LocalEndPoint).Port; }
		}

		internal void Start()
		{
			thread = new Thread(run);
			thread.IsBackground = true;
			thread.Name = "GameServer session " + Id;
			thread.Start();
		}

		private void run()
		{
			try
			{
				while (true)
				{
					ISFSObject msg = SFSWire.ReadFrame(stream);
					if (msg == null) break;
					server.Receive(this, msg);
				}
			}
			catch (Exception e)
			{
				if (client.Connected) server.WriteLog("connection " + Id + ": " + e.Message);
			}
			closed = true;
			client.Dispose();
			server.Closed(this);
			server.WriteLog("connection " + Id + " closed");
		}

		/// <summary>Sends a message; a closed connection drops it.</summary>
		public void Send(short action, ISFSObject parameters)
		{
			if (closed)
			{
				return;
			}
			SFSObject msg = SFSWire.NewMessage(action, parameters);
			try
			{
				lock (writeLock)
				{
					SFSWire.WriteFrame(stream, msg);
				}
			}
			catch (Exception e)
			{
				server.WriteLog("connection " + Id + ": send failed: " + e.Message);
				Close();
			}
		}

		/// <summary>Sends an extension message (EXTENSION_RESPONSE on the client) with this command.</summary>
		public void SendExtension(string cmd, ISFSObject parameters, int roomId = -1)
		{
			SFSObject p = SFSObject.NewInstance();
			p.PutUtfString(SFSWire.KEY_CMD, cmd);
			p.PutInt(SFSWire.KEY_ROOM, roomId);
			p.PutSFSObject(SFSWire.KEY_PARAMS, parameters);
			Send(SFSWire.EXTENSION, p);
		}

		public void Close()
		{
			closed = true;
			try
			{
				client.Client.Shutdown(SocketShutdown.Both);
			}
			catch (Exception)
			{
			}
			client.Dispose();
		}

		internal void Join()
		{
			if (thread != null && thread != Thread.CurrentThread) thread.Join();
		}
	}
}
