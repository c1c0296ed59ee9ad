// Plain stand-in for the game's SmartFox server, the console program: reads the port setting
// (first argument, else the GAME_SERVER_PORT environment variable, else 9933) and the points' refill
// wait (GAME_SERVER_REFILL_SECONDS), serves on 127.0.0.1 until Ctrl+C or SIGTERM.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public const int DEFAULT_PORT = 9933;
		public const string PORT_VARIABLE = "GAME_SERVER_PORT";
		public const string REFILL_VARIABLE = "GAME_SERVER_REFILL_SECONDS";

		public static int Main(string[] args)
		{
			int port;
			if (!TryReadPort(args, out port))
			{
				Console.Error.WriteLine("usage: GameServer [port]   (or set " + PORT_VARIABLE + "; default " + DEFAULT_PORT + ")");
				return 2;
			}
			using (ManualResetEventSlim stop = new ManualResetEventSlim(false))
			using (PosixSignalRegistration onInt = PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; stop.Set(); }))
			using (PosixSignalRegistration onTerm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stop.Set(); }))
			using (Server server = new Server())
			{
				string refill = Environment.GetEnvironmentVariable(REFILL_VARIABLE);
				if (!string.IsNullOrEmpty(refill)) server.State.PointRefillSeconds = int.Parse(refill);
				server.Start(port);
				Console.WriteLine("Game server stand-in listening on " + server.Address + ":" + server.Port + " (Ctrl+C to stop)");
				stop.Wait();
				Console.WriteLine("Stopping");
			}
			return 0;
		}

		public static bool TryReadPort(string[] args, out int port)
		{
			string text = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable(PORT_VARIABLE);
			if (string.IsNullOrEmpty(text))
			{
				port = DEFAULT_PORT;
				return true;
			}
			return int.TryParse(text, out port) && port > 0 && port <= 65535;
		}
	}
}
