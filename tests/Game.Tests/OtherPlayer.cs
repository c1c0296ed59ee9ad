using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GameServer;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The second person: a plain client that logs in to the same server as the account and sends what
	/// the other game would send (it starts with its character, joins a town room, moves, chats,
	/// answers friend requests).
	/// </summary>
	internal sealed class OtherPlayer : IDisposable
	{
		readonly SmartFox sfs = new SmartFox { ThreadSafeMode = false };
		readonly List<(string cmd, ISFSObject data)> received = new List<(string, ISFSObject)>();
		volatile bool loggedIn;

		public readonly ServerCharacter Character;

		public OtherPlayer(Server server, ServerCharacter character, string accountName = null)
		{
			Character = character;
			if (accountName == null)
			{
				lock (server.State.Sync)
				{
					accountName = server.State.Accounts.Values.First(a => a.Characters.Contains(character)).Name;
				}
			}
			sfs.AddEventListener(SFSEvent.CONNECTION, e => sfs.Send(new LoginRequest(accountName, string.Empty, "game")));
			sfs.AddEventListener(SFSEvent.LOGIN, e => loggedIn = true);
			sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, e => { lock (received) received.Add(((string)e.Params["cmd"], (ISFSObject)e.Params["params"])); });
			sfs.Connect("127.0.0.1", server.Port);
			Assert.True(SpinWait.SpinUntil(() => loggedIn, 5000));
			SFSObject join = SFSObject.NewInstance();
			join.PutInt("1", character.Id);
			Assert.Equal(1, Request(Handlers.JOIN_GAME_MAP, join).GetByte("0"));
		}

		/// <summary>Sends a message and waits for the server's answer to it.</summary>
		public ISFSObject Request(string cmd, ISFSObject data = null)
		{
			Send(cmd, data);
			return Receive(cmd);
		}

		/// <summary>Waits for the first message of that command (taken out).</summary>
		public ISFSObject Receive(string cmd)
		{
			ISFSObject message = null;
			Assert.True(SpinWait.SpinUntil(() => (message = Take(cmd)) != null, 5000), "nothing of " + cmd);
			return message;
		}

		public void Send(string cmd, ISFSObject data = null)
		{
			sfs.Send(new ExtensionRequest(cmd, data ?? SFSObject.NewInstance()));
		}

		/// <summary>The first message of that command come so far (taken out), or null.</summary>
		public ISFSObject Take(string cmd, Func<ISFSObject, bool> match = null)
		{
			lock (received)
			{
				int i = received.FindIndex(m => m.cmd == cmd && (match == null || match(m.data)));
				if (i < 0) return null;
				ISFSObject data = received[i].data;
				received.RemoveAt(i);
				return data;
			}
		}

		public void Dispose()
		{
			sfs.Disconnect();
		}
	}
}
