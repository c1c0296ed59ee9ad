// Plain stand-in for the game's SmartFox server: the extension handler table, keyed by the
// request's command string (the Protocol keys of src/Protocol.cs). A handler reads the request and
// returns the reply, whose byte "0" is the result code (1 SUCCESS, 0 FAIL); null sends no reply.
// A command with no handler is answered with FAIL, so the client's callbacks still run.
// Handlers are added as small methods in partial files (Handlers.Login.cs, ...), registered in
// their area's register method, which the constructor finds by its name.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Sfs2X.Entities.Data;

namespace GameServer
{
	public delegate ISFSObject ExtensionHandler(Session session, ISFSObject request);

	public partial class Handlers
	{
		public const string RESULT = "0";
		public const byte FAIL = 0;
		public const byte SUCCESS = 1;

		private readonly Dictionary<string, ExtensionHandler> table = new Dictionary<string, ExtensionHandler>();
		private readonly ServerState state;

		public Handlers(ServerState state)
		{
			this.state = state;
			// Each area's partial file has its register method (registerLogin, registerCharacter, ...).
			foreach (MethodInfo register in typeof(Handlers).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic))
			{
				if (register.Name.StartsWith("register") && register.GetParameters().Length == 0) register.Invoke(this, null);
			}
		}

		/// <summary>Where the table logs unknown commands and failing handlers.</summary>
		public Action<string> Log { get; set; }

		/// <summary>Sets (or replaces) the handler of a command.</summary>
		public void Set(string cmd, ExtensionHandler handler)
		{
			table[cmd] = handler;
		}

		/// <summary>Runs the command's handler; FAIL when there is none or it throws.</summary>
		public ISFSObject Handle(Session session, string cmd, ISFSObject request)
		{
			ExtensionHandler handler;
			if (cmd == null || !table.TryGetValue(cmd, out handler))
			{
				if (Log != null) Log("no handler for command " + cmd + ": answering FAIL");
				return Fail();
			}
			try
			{
				return handler(session, request);
			}
			catch (Exception e)
			{
				if (Log != null) Log("handler of command " + cmd + " failed: " + e);
				return Fail();
			}
		}

		public static SFSObject Fail()
		{
			return Result(FAIL);
		}

		public static SFSObject Success()
		{
			return Result(SUCCESS);
		}

		/// <summary>The client's key for what it sends encrypted (NetworkManager).</summary>
		private static readonly byte[] ClientKey = Encoding.ASCII.GetBytes("tk7Qm2Lx9Vb4Rn8W");
		private static readonly byte[] ClientIv = Encoding.ASCII.GetBytes("c3Hp6Zs1Jd5Fy0Ug");

		/// <summary>The text the client sent encrypted with its key (a token, a store receipt).</summary>
		public static string ClientText(byte[] encrypted)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = ClientKey;
				aes.IV = ClientIv;
				using (ICryptoTransform decryptor = aes.CreateDecryptor())
				{
					return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(encrypted, 0, encrypted.Length));
				}
			}
		}

		public static SFSObject Result(byte code)
		{
			SFSObject reply = SFSObject.NewInstance();
			reply.PutByte(RESULT, code);
			return reply;
		}
	}
}
