// Part of the stand-in for the Unity player: its scene table, in place of the built scenes. Each scene
// by name, in build order, with its root objects and the scripts they carry, read from what the
// game's code expects to find in that scene.
using System;
using UnityEngine;
using UnityEngine.StandIn;

namespace Player
{
	public static class SceneTable
	{
		public const string FirstScene = "Start";

		/// <summary>
		/// The login type set on LoginManager in the managers' scene (an E_LoginType name, any case):
		/// the start option --login; null keeps its default, the typed-ID login.
		/// </summary>
		public static string LoginType;

		public static readonly SceneDef[] Scenes =
		{
			// StartScene.Awake reads the option and device managers; LoadingManager loads the next scene.
			new SceneDef(FirstScene,
				("StartScene", new[] { "StartScene" }),
				("OptionManager", new[] { "OptionManager" }),
				("MDNManager", new[] { "MDNManager" }),
				("LoadingManager", new[] { "Script.GameSystem.Manager.LoadingManager" })),
			// The managers that live across scenes, on one root that NetworkManager and LoginManager
			// keep (SaveDataManager, CharacterManager and SoundManager drop a second copy's whole root).
			// OptionManager is here again, as the first scene's copy goes with it. The chat and the
			// town rooms are switched on (IsActive), as set on them in the editor. The data managers
			// queue their table readers in Awake; NetworkManager.Start opens the title.
			new SceneDef("ManagerLoading",
				("Managers", new[]
				{
					"SQLiteManager",
					"Script.Data.Manager.BasisDataManager",
					"Script.Data.Manager.LanguageDataManager",
					"Script.Data.Manager.RandomTableDataManager",
					"Script.Data.Manager.StatusDataManager",
					"Script.Data.Manager.SkillDataManager",
					"Script.Data.Manager.CharAttackInfoDataManager",
					"Script.Data.Manager.ItemDataManager",
					"Script.Data.Manager.QuestDataManager",
					"Script.Data.Manager.StageDataManager",
					"Script.Data.Manager.AIDataManager",
					"Script.Data.Manager.AchievementDataManager",
					"Script.Data.Manager.LoginBonusDataManager",
					"Script.Data.Manager.LeagueDataManager",
					"Script.Data.Manager.VIPDataManager",
					"Script.Data.Manager.RouletteDataManager",
					"Script.Data.Manager.StoryBookDataManager",
					"Script.Data.Manager.ScenarioDataManager",
					"Script.Data.Manager.CrossFadeDataManager",
					"OptionManager",
					"SaveDataManager",
					"NGUILocalization",
					"SoundManager",
					"CharacterManager",
					"NetworkManager",
					"LoginManager",
					"Script.Login.Renrenor.RenrenorManager",
					"AppsFlyerManager",
					"ADBrixManager",
					"MATManager",
					"PushNotification",
					"InAppPurchaseManager",
					"PurchaseManager",
					"ChattingManager {\"IsActive\": true}",
					"MultiTownManager {\"IsActive\": true}",
					"MultiDungeonManager",
					"Script.GameSystem.Manager.InventoryManager",
					"Script.GameSystem.Manager.QuestManager",
					"Script.GameSystem.Manager.FriendManager",
					"Script.GameSystem.Manager.GuildManager",
					"Script.GameSystem.Manager.DailyCheckManager",
					"Script.GameSystem.Manager.AchievementManager",
					"Script.GameSystem.Manager.MailManager",
					"Script.GameSystem.Manager.StageManager",
					"Script.GameSystem.Manager.VIPManager",
					"PetManager",
					"ActionPointManager",
					"UsableItemManager",
					"TutorialManager",
					"BonusManager",
					"Script.UI.Character.BuffManager",
					"Script.UI.StoryBook.StoryBookManager",
					"CheatingDetectors",
				}),
				("AndroidBackKey", new[] { "AndroidBackKey" }))
			{
				// The combo manager with each job's combos and the skill manager with each skill's
				// settings, as set on them in the scene.
				Views = new[] { "Scenes/ManagerLoading/ChainComboManager" },
			},
			// LogoManager opens the title screen and closes it when the scene goes; the title's music
			// plays on the main camera.
			new SceneDef("Title",
				("LogoManager", new[] { "LogoManager" }),
				(MainCamera, new[] { "Camera", "AudioListener" })),
			// CreateScene opens character selection and chat; the selection scene's camera is the
			// main camera (CharacterSelectWindow takes its audio listener away on entering the game).
			new SceneDef("Char_Create",
				("CreateScene", new[] { "CreateScene" }),
				(MainCamera, new[] { "Camera", "AudioListener" })),
			// The town: the player is put on the PlayerPosition marker and followed by the camera;
			// LoadingManager.LoadTown opens the town screen. The roulette machine stands there. The
			// follow marker leads the player to the NPC picked; the workshop NPCs (upgrade, costume
			// and pet) open the workshop when reached. The debug buttons (test) stand there, each with
			// its E_TestButton value.
			new SceneDef("Town",
				("PlayerPosition", new string[0]),
				(MainCamera, new[] { "Camera", "AudioListener", "PlayerFollowCamera" }),
				("FollowObject", new[] { "Script.GameSystem.Autotargeting.FollowObject" }))
			{
				Views = new[] { "Scenes/Town/Roulette", "Scenes/Town/Workshop", "Scenes/Town/Atelier", "Scenes/Town/TestButtons" },
			},
			// The intro stage the first tutorial plays in; its view holds the intro's triggers and dialogs.
			Stage("Ch01_S00"),
			Stage("Ch01_S01"), Stage("Ch01_S02"), Stage("Ch01_S03"),
			Stage("Ch02_S01"), Stage("Ch02_S02"), Stage("Ch02_S03"),
			// The day dungeon (a stage a weekday), the raid, the hidden dungeon and chapter 1's time circle.
			Stage("Ch30_S01"), Stage("Ch30_S02"), Stage("Ch30_S03"), Stage("Ch30_S04"), Stage("Ch30_S05"), Stage("Ch30_S06"), Stage("Ch30_S07"),
			Stage("Ch20_S01"), Stage("Ch40_S01"), Stage("Ch50_S01"),
			// The league's stage (LoadingManager.LoadLeagueStage): the player's marker, the following
			// camera, the enemy manager and the scene's script, which makes the other character's AI
			// copy and ends the fight; the ground they stand on is the scene's view.
			new SceneDef("LeagueStage",
				("PlayerPosition", new string[0]),
				(MainCamera, new[] { "Camera", "AudioListener", "PlayerFollowCamera" }),
				("EnemyManager", new[] { "EnemyManager" }),
				("PvPScene", new[] { "PvPScene" }))
			{
				Views = new[] { "Scenes/League/LeagueStage" },
			},
			// The database test screen (started with --scene MyDemo): its buttons use the database
			// manager of the scene as well as their own connection.
			new SceneDef("MyDemo",
				("MyDemo", new[] { "MyDemo", "SQLiteManager" })),
			// The sample screen's template (started with --scene Sample): touching the event object opens it.
			new SceneDef("Sample",
				("SampleEvent", new[] { "Script.UI.Sample.SampleEvent" })),
			// The animation cross-fade viewer (started with --scene CrossFadeTest): its controls, the
			// character it dresses (tagged UIPlayer) and the character manager that builds it.
			new SceneDef("CrossFadeTest",
				("UIPlayer", new[] { "FriendData" }),
				("CrossFadeTestManager", new[] { "CrossFadeTestManager", "CharacterManager" }))
			{
				Views = new[] { "Scenes/CrossFadeTest/CrossFade UI" },
			},
			// The FPS and server overlay (started with --scene FPSCounter), with the managers it reads.
			new SceneDef("FPSCounter",
				("Managers", new[] { "OptionManager", "SaveDataManager", "NetworkManager" }))
			{
				Views = new[] { "Scenes/FPSCounter/FPSCounter" },
			},
		};

		/// <summary>The scenes' camera objects, tagged MainCamera as their scene is built.</summary>
		const string MainCamera = "Main Camera";

		/// <summary>
		/// A stage scene (ChNN_SNN, the name StageManager builds from the quest): the player's marker,
		/// the following camera and the enemy manager; its monsters and portal are the stage's view.
		/// </summary>
		static SceneDef Stage(string name)
		{
			return new SceneDef(name,
				("PlayerPosition", new string[0]),
				(MainCamera, new[] { "Camera", "AudioListener", "PlayerFollowCamera" }),
				("EnemyManager", new[] { "EnemyManager" }))
			{
				Views = new[] { "Scenes/Stage/" + name },
			};
		}

		/// <summary>Puts the table into the stand-in engine.</summary>
		public static void Register()
		{
			// The game's scripts, so the table's script names resolve.
			System.Reflection.Assembly.Load("Game");
			Engine.Scenes.Clear();
			Engine.Scenes.AddRange(Scenes);
			string loginManager = LoginType == null ? "LoginManager"
				: "LoginManager {\"LoginType\": \"" + Enum.Parse<LoginManager.E_LoginType>(LoginType, true) + "\"}";
			foreach (SceneDef scene in Scenes)
				foreach (var root in scene.Roots)
					for (int i = 0; i < root.scripts.Length; i++)
						if (root.scripts[i].Split(' ')[0] == "LoginManager") root.scripts[i] = loginManager;
			Engine.RootTags[MainCamera] = "MainCamera";
			// The marker the character manager puts the player on in the town and the stages.
			Engine.RootTags["PlayerPosition"] = "PlayerPosition";
			// The character the cross-fade viewer dresses.
			Engine.RootTags["UIPlayer"] = "UIPlayer";
		}

	}
}
