using System;
using System.IO;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>Gives each test a fresh stand-in engine and billing stand-in, with the player's scene table and its own data folder.</summary>
	public abstract class EngineTest : IDisposable
	{
		protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

		protected EngineTest()
		{
			Engine.Reset();
			GoogleIAB.Reset();
			ClearQuitFlags();
			Settings.DataFolder = DataFolder;
			UnityEngine.Debug.ShowLogs = false;
			// GAME_TEST_LOG=<file> keeps the game's log lines of the tests in that file.
			string log = Environment.GetEnvironmentVariable("GAME_TEST_LOG");
			if (!string.IsNullOrEmpty(log))
			{
				UnityEngine.Debug.ShowLogs = true;
				Console.SetOut(new StreamWriter(log, true) { AutoFlush = true });
			}
			Player.SceneTable.Register();
		}

		/// <summary>
		/// A program that quit (Application.Quit) leaves its singletons' quitting flags set; a new
		/// start has them clear, as a new process would.
		/// </summary>
		protected static void ClearQuitFlags()
		{
			foreach (Type type in typeof(NonCreateSingleton<>).Assembly.GetTypes())
			{
				for (Type b = type.BaseType; b != null; b = b.BaseType)
				{
					if (b.IsGenericType && !b.ContainsGenericParameters && (b.GetGenericTypeDefinition() == typeof(NonCreateSingleton<>) || b.GetGenericTypeDefinition() == typeof(Singleton<>)))
						b.GetField("applicationIsQuitting", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
				}
			}
		}

		public virtual void Dispose()
		{
			Engine.Reset();
			try { Directory.Delete(DataFolder, true); } catch (IOException) { }
		}
	}
}
