// The host's scene table: each scene by name, in build order, with its root objects and the
// scripts they carry, read from what the game's code expects to find in that scene.
using UnityEngine.StandIn;

namespace Player
{
	public static class SceneTable
	{
		public const string FirstScene = "Start";

		public static readonly SceneDef[] Scenes =
		{
			// StartScene.Awake reads the option and device managers; LoadingManager loads the next scene.
			new SceneDef(FirstScene,
				("StartScene", new[] { "StartScene" }),
				("OptionManager", new[] { "OptionManager" }),
				("MDNManager", new[] { "MDNManager" }),
				("LoadingManager", new[] { "Script.GameSystem.Manager.LoadingManager" })),
			new SceneDef("ManagerLoading"),
		};

		/// <summary>Puts the table into the stand-in engine.</summary>
		public static void Register()
		{
			Engine.Scenes.Clear();
			Engine.Scenes.AddRange(Scenes);
		}
	}
}
