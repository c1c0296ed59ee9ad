using System;
using System.Linq;
using GameServer;
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Character;
using Script.UI.Common;
using Script.UI.Title;
using Script.UI.Town;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// A test that plays the game from its start against the game server stand-in on a free
	/// loopback port (the servers' host names point at 127.0.0.1 through the hosts file): the steps
	/// a user takes and what the screen and the server show.
	/// </summary>
	public abstract class GameTest : EngineTest
	{
		protected const string TitleWindowPath = "UI Root/Title UI/TitleWindow";
		protected const string MessageBoxPath = "UI Root/MessageBox UI";
		protected const string SelectWindowPath = "UI Root/CharacterSelect UI/CharacterSelectWindow";
		protected const string CreateWindowPath = "UI Root/CharacterCreate UI/CharacterCreateWindow";
		protected const string WebViewWindowPath = "UI Root/WebView UI/WebViewWindow";

		protected readonly Server server = new Server();

		protected GameTest()
		{
			server.Log = null;
			server.Start(0);
		}

		public override void Dispose()
		{
			base.Dispose();
			server.Dispose();
		}

		// ---- steps ----

		/// <summary>The player's start: the first scene, its animation event, the managers' scene, the title.</summary>
		protected void toTitle()
		{
			Player.Program.Start();
			Assert.True(waitUntil(() => NonCreateSingleton<NetworkManager>.Instance != null));
			NetworkManager.Instance.LoginServerPort = server.Port;
			toLoginButton();
		}

		/// <summary>The title is loaded and its intro ends: the login button shows, unless a saved login goes on by itself.</summary>
		protected void toLoginButton()
		{
			Assert.True(waitUntil(() => LoadingManager.loadedLevelName == "Title" && TitleUIManager.IsCreated && !LoadingManager.IsVisible));
			// The title's intro ends, then the login button shows. The stand-in's Animation has no
			// intro clip to play, so where the end is not seen the intro's end hook runs.
			if (!Engine.StepUntil(() => active(TitleWindowPath + "/BtnLineLogin"), 120))
			{
				TitleUIManager.Instance.GetWindow<TitleWindow>().onAniEnd();
			}
			Assert.True(waitUntil(() => active(TitleWindowPath + "/BtnLineLogin")));
		}

		/// <summary>The program ends (Application.Quit, its settings saved) and starts again on the same device, to the title.</summary>
		protected void restart()
		{
			Application.Quit();
			Engine.Reset();
			ClearQuitFlags();
			Settings.DataFolder = DataFolder;
			Player.SceneTable.Register();
			toTitle();
		}

		protected void acceptTerms()
		{
			click("UI Root/Terms UI/TermsWindow/BtnOK");
		}

		/// <summary>The login reaches the game server and loads the data; a touch on the title opens the character scene.</summary>
		protected void toCharacterScene()
		{
			// On a phone the login first shows the notice page; closing it goes on.
			if (active(WebViewWindowPath))
			{
				click(WebViewWindowPath + "/BtnCancel");
			}
			Assert.True(waitUntil(() => NetworkManager.Instance.mLoginState == NetworkManager.E_ServerState.Enter));
			Assert.True(waitUntil(() => active(TitleWindowPath + "/TouchScreen")));
			click(TitleWindowPath + "/TouchScreen");
			Assert.True(waitUntil(() => LoadingManager.loadedLevelName == "Char_Create" && !LoadingManager.IsVisible));
			Assert.True(waitUntil(() => CharacterSelectUIManager.IsCreated));
			Engine.Step(30);
		}

		protected void loginAs(string id)
		{
			toTitle();
			click(TitleWindowPath + "/BtnLineLogin");
			acceptTerms();
			type(MessageBoxPath + "/Input", id);
			click(MessageBoxPath + "/BtnYes");
			toCharacterScene();
		}

		/// <summary>The title's guest button (no to an account login, yes to play as guest) and the terms: the device's account on the character screen.</summary>
		protected void guestLogin()
		{
			click(TitleWindowPath + "/BtnLineGuestLogin");
			click(MessageBoxPath + "/BtnNo");
			click(MessageBoxPath + "/BtnYes");
			acceptTerms();
			toCharacterScene();
		}

		/// <summary>A sealed S-grade blade and a scroll to unseal it, given to the character (before it enters); the blade.</summary>
		protected ServerItem giveSealedBlade(ServerCharacter character)
		{
			ServerItem blade = server.State.NewItem(106005);
			character.Items.Add(blade);
			character.Items.Add(server.State.NewItem(900001));
			return blade;
		}

		/// <summary>In the town, a sealed item of the bag is used from the inventory (yes to unsealing it; or a box, opened with the key
		/// picked): the unseal window shows it.</summary>
		protected void unseal(ServerItem item, string use = "HaveItemInfoWindow/BtnEquip", string answer = MessageBoxPath + "/BtnYes")
		{
			click("UI Root/Town UI/TownWindow/Quick/btnInventory");
			const string Slots = "UI Root/Inventory UI/ItemSlotWindow/Scroll/Wrap";
			Assert.True(waitUntil(() => active(Slots)));
			Transform cell = GameObject.Find(Slots).transform.Cast<Transform>().First(t => t.GetComponent<UIItemSlot>().ItemInfo?.item_no == item.ItemNo);
			click(Slots + "/" + cell.name);
			click("UI Root/Inventory UI/" + use);
			Assert.True(waitUntil(() => active(answer)));
			click(answer);
			Assert.True(waitUntil(() => active("UI Root/UnSealProduction UI/UnSealProductionWindow")));
		}

		// ---- the server's side ----

		protected Account account(string name)
		{
			lock (server.State.Sync)
			{
				return server.State.GetAccount(name);
			}
		}

		/// <summary>
		/// A character that skipped the tutorials enters the town with the user's steps: log in,
		/// start with the character; the town is loaded and its screen open. setup gives the
		/// character what it holds before it enters.
		/// </summary>
		protected ServerCharacter toTown(string accountName, string name, byte job = 1, byte gender = 1, Action<ServerCharacter> setup = null)
		{
			ServerCharacter character = seedCharacter(accountName, name, job, gender);
			character.Tutorial = (int)E_TutorialType.Skip;
			if (setup != null) lock (server.State.Sync) setup(character);
			loginAs(accountName);
			click(SelectWindowPath + "/BtnStart");
			Assert.True(waitUntil(() => LoadingManager.loadedLevelName == "Town" && !LoadingManager.IsVisible && TownUIManager.IsCreated));
			return character;
		}

		/// <summary>An account with one character made two days ago (old enough to be deleted) that has had today's login bonus.</summary>
		protected ServerCharacter seedCharacter(string accountName, string name, byte job, byte gender)
		{
			lock (server.State.Sync)
			{
				Account owner = server.State.GetAccount(accountName);
				owner.SetUp(server.State);
				var character = new ServerCharacter
				{
					Id = server.State.NextCharacterId(),
					UserId = owner.UserId,
					Name = name,
					Job = job,
					Gender = gender,
					Face = server.State.StartingFace(gender),
					Hair = server.State.StartingHair(gender),
					HairColor = server.State.StartingHairColor(gender),
					InventoryCount = server.State.StartingInventoryCount,
					InsertTime = server.State.NowMillis() - (long)TimeSpan.FromDays(2).TotalMilliseconds,
					BonusDay = server.State.Clock().Date,
				};
				character.Items.Add(new ServerItem { ItemNo = server.State.NextItemNo(), ItemId = server.State.StartingWeapon[job], Pos = 4 });
				owner.Characters.Add(character);
				return character;
			}
		}

		// ---- the screen ----

		/// <summary>
		/// Runs frames until the condition holds, for up to ten seconds: the server's replies come
		/// on their own time while the stand-in's frames take almost none.
		/// </summary>
		protected static bool waitUntil(Func<bool> condition)
		{
			var clock = System.Diagnostics.Stopwatch.StartNew();
			while (!condition())
			{
				if (clock.Elapsed > TimeSpan.FromSeconds(10)) return false;
				Engine.Step();
				System.Threading.Thread.Sleep(1);
			}
			return true;
		}

		/// <summary>The game's log lines while the action runs.</summary>
		protected static string logOf(System.Action action)
		{
			var output = new System.IO.StringWriter();
			System.IO.TextWriter console = System.Console.Out;
			bool shown = UnityEngine.Debug.ShowLogs;
			System.Console.SetOut(output);
			UnityEngine.Debug.ShowLogs = true;
			try { action(); }
			finally { System.Console.SetOut(console); UnityEngine.Debug.ShowLogs = shown; }
			return output.ToString();
		}

		/// <summary>A touch on the object at the path, as the player's command does (frames run after it).</summary>
		protected static void click(string path)
		{
			Assert.NotNull(GameObject.Find(path));
			Player.Program.Run("click " + path);
		}

		/// <summary>Text typed into the input field at the path (frames run after it, as after the player's command).</summary>
		protected static void type(string path, string text)
		{
			Assert.NotNull(GameObject.Find(path));
			Player.Input.Type(path, text);
			Engine.Step(Player.Program.SettleFrames);
		}

		protected static bool active(string path)
		{
			GameObject go = GameObject.Find(path);
			return go != null && go.activeInHierarchy;
		}

		protected static string label(string path)
		{
			GameObject go = GameObject.Find(path);
			Assert.NotNull(go);
			return go.GetComponent<UILabel>().text;
		}
	}
}
