using GameServer;
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Character;
using Script.UI.LevelUp;
using Script.UI.Tutorial;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	/// <summary>The tutorials through the game's code, from the program's start.</summary>
	public class TutorialTests : GameTest
	{
		const string TutorialPath = "UI Root/Tutorial UI";
		const string DialogPath = TutorialPath + "/DialogWindow";
		const string JoystickPath = "UI Root/Control UI/ControlWindow/Widget/Joystick";
		const string BtnAPath = "UI Root/Control UI/ControlWindow/Widget/BtnBattle/BtnA";
		const string ArrowPath = TutorialPath + "/ArrowWindow";
		const string WorldMapPath = "UI Root/WorldMap UI";
		const string ResultPath = "UI Root/StageResult UI";

		[Fact]
		public void NewCharacterPlaysTheIntroIntoTheTown()
		{
			loginAs("newbie");
			click(CreateWindowPath + "/ClassList/Knight");
			type(CreateWindowPath + "/InputName", "Aldo");
			click(CreateWindowPath + "/BtnCreate");
			click(MessageBoxPath + "/BtnYes");
			Assert.True(waitUntil(() => !CharacterCreateUIManager.IsCreated));
			click(SelectWindowPath + "/BtnStart");

			// The intro stage: Amy speaks, then the stick leads on past the triggers to the monsters.
			Assert.True(waitUntil(() => LoadingManager.loadedLevelName == "Ch01_S00" && active(DialogPath)));
			nextDialog();
			nextDialog();
			Assert.True(active(TutorialPath + "/ArrowWindow"));
			Player.Program.Run("drag \"" + JoystickPath + "\" 0 100 80");
			Assert.Equal(3, EnemyManager.Instance.GetEnemyCount);
			nextDialog();
			for (int i = 0; i < 20 && EnemyManager.Instance.GetEnemyCount > 0; i++)
				click(BtnAPath);
			Assert.Equal(0, EnemyManager.Instance.GetEnemyCount);

			// The last monster down: the intro is kept as finished and goes on in the town.
			nextDialog();
			Assert.True(waitUntil(() => LoadingManager.loadedLevelName == "Town" && !LoadingManager.IsVisible));
			Assert.Equal((int)E_TutorialType.Intro, account("newbie").Characters[0].Tutorial);
			nextDialog();
			nextDialog();
			nextDialog();

			// The town tour, its steps numbered; its end keeps it and shows the chapter.
			Assert.Equal(E_TutorialType.Town, TutorialManager.Instance.NowTutorial);
			for (int step = 1; step <= 4; step++)
			{
				Assert.Equal(step.ToString(), label(TutorialPath + "/ArrowDialogWindow/WidgetBlank/WidgetMiddle/Arrow/Dialog/LabelStep"));
				click(TutorialPath + "/ArrowDialogWindow");
			}
			Assert.Equal((int)(E_TutorialType.Intro | E_TutorialType.Town), account("newbie").Characters[0].Tutorial);
			Assert.StartsWith("Chapter 1", label("UI Root/TouchNotice UI/DescriptionNotice/LabelDescription"));
			click("UI Root/TouchNotice UI");

			// Then the first dungeon's tutorial points at the world map.
			Assert.Equal(E_TutorialType.FirstDungeon, TutorialManager.Instance.NowTutorial);
			Assert.True(active(TutorialPath + "/ArrowWindow"));
		}

		[Fact]
		public void TheFirstDungeonsArrowsLeadIntoTheFirstStageWhoseClearLeadsBackToTheTown()
		{
			// Where the intro test leaves off: the intro and the town tour finished, the first
			// dungeon not; in the town its tutorial points at the world map button.
			ServerCharacter character = seedCharacter("firstdungeon", "Dana", 1, 1);
			lock (server.State.Sync)
			{
				character.Tutorial = (int)(E_TutorialType.Intro | E_TutorialType.Town);
				character.ActionPoint = server.State.StartingActionPoint;
				character.BattlePoint = server.State.StartingBattlePoint;
			}
			loginAs("firstdungeon");
			click(SelectWindowPath + "/BtnStart");
			Assert.True(waitUntil(() => LoadingManager.loadedLevelName == "Town" && !LoadingManager.IsVisible && active(ArrowPath)));
			Assert.Equal(E_TutorialType.FirstDungeon, TutorialManager.Instance.NowTutorial);
			assertArrowAt("UI Root/Town UI/TownWindow/BtnWorldMap");
			click("UI Root/Town UI/TownWindow/BtnWorldMap");

			// The map open, Amy speaks; then an arrow at each button on the way: the chapter, its
			// first stage, the briefing's start, whose touch ends the tutorial and keeps it.
			Assert.True(waitUntil(() => active(DialogPath)));
			nextDialog();
			foreach (string button in new[] { "/WorldMapWindow/Chapters/Chapter01", "/ChapterInfoWindow/StageList/WrapContent/Stage1/BtnReady", "/QuickButtonWindow/BtnStart" })
			{
				assertArrowAt(WorldMapPath + button);
				click(WorldMapPath + button);
			}
			Assert.True(waitUntil(() => LoadingManager.loadedLevelName == "Ch01_S01" && !LoadingManager.IsVisible && !StageManager.Instance.TimePause));
			Assert.False(TutorialUIManager.IsCreated);
			Assert.Equal(E_TutorialType.NONE, TutorialManager.Instance.NowTutorial);
			Assert.Equal((int)(E_TutorialType.Intro | E_TutorialType.Town | E_TutorialType.FirstDungeon), account("firstdungeon").Characters[0].Tutorial);

			// The stage is played: the small monsters walk up while the player waits; the attacks
			// take them down, then lead the player to the boss (a boss's AI is swapped for its own
			// when the stage starts), to the reward cards, the result, the town, where no tutorial
			// runs again.
			Engine.Step(300);
			string card = ResultPath + "/StageRewardWindow/Widget/Cards/Card0/Back";
			for (int i = 0; i < 80 && !active(card); i++)
				Player.Program.Run("click " + BtnAPath);
			Assert.True(waitUntil(() => GameObject.Find(card).GetComponent<Collider2D>().enabled));
			click(card);
			Assert.True(waitUntil(() => active(ResultPath + "/StageRewardWindow/Widget/BtnViewResult")));
			click(ResultPath + "/StageRewardWindow/Widget/BtnViewResult");
			// The clear's experience takes the new character to level 2.
			Assert.True(waitUntil(() => UIManagerSingleton<LevelUpUIManager>.IsCreated));
			click("UI Root/LevelUp UI/LevelUpWindow/Widget/Buttons/BtnClose");
			Assert.True(waitUntil(() => active(ResultPath + "/StageClearWindow/Widget/Buttons/Town/BtnGoTown")));
			click(ResultPath + "/StageClearWindow/Widget/Buttons/Town/BtnGoTown");
			Assert.True(waitUntil(() => LoadingManager.loadedLevelName == "Town" && !LoadingManager.IsVisible));
			Engine.Step(60);
			Assert.Equal(E_TutorialType.NONE, TutorialManager.Instance.NowTutorial);
			Assert.False(TutorialUIManager.IsCreated);
			Assert.Equal((int)(E_TutorialType.Intro | E_TutorialType.Town | E_TutorialType.FirstDungeon), account("firstdungeon").Characters[0].Tutorial);
		}

		[Fact]
		public void AFinishedIntroIsNotRunAgain()
		{
			// The intro is finished, the town tour is not: the character starts in the town, where
			// the town's first pop-up runs the tour.
			seedCharacter("returner", "Ria", 1, 1).Tutorial = (int)E_TutorialType.Intro;
			loginAs("returner");
			click(SelectWindowPath + "/BtnStart");
			Assert.True(waitUntil(() => LoadingManager.loadedLevelName == "Town" && !LoadingManager.IsVisible && active(TutorialPath + "/ArrowDialogWindow")));

			Assert.Equal(E_TutorialType.Town, TutorialManager.Instance.NowTutorial);
			Assert.Equal("1", label(TutorialPath + "/ArrowDialogWindow/WidgetBlank/WidgetMiddle/Arrow/Dialog/LabelStep"));
		}

		[Fact]
		public void TheUpgradeHelpShowsItsPagesAgainAndKeepsThemSeenOnce()
		{
			ServerCharacter character = toTown("helped", "Hal");
			click("UI Root/Town UI/TownWindow/Quick/btnInventory");
			Assert.True(waitUntil(() => active("UI Root/Inventory UI/ItemSlotWindow")));
			click("UI Root/Inventory UI/CharacterInfoWindow/SlotBag/WEAPON");
			click("UI Root/Inventory UI/EquipItemInfoWindow/BtnUpgrade");
			Assert.True(waitUntil(() => active("UI Root/UpgradeShop UI/UpgradeShopTabWindow/BtnHelp")));

			// The help's pages are the smith's lines; after the last the tutorial view closes and
			// the help is kept as seen.
			click("UI Root/UpgradeShop UI/UpgradeShopTabWindow/BtnHelp");
			Assert.Equal("Smith [Walter]", label(DialogPath + "/LabelTitle"));
			nextDialog();
			nextDialog();
			Assert.True(waitUntil(() => !TutorialUIManager.IsCreated));
			Assert.True(waitUntil(() => character.Tutorial == (int)(E_TutorialType.Skip | E_TutorialType.Upgrade)));

			// Seen before, the help still opens its pages; nothing is kept again.
			lock (server.State.Sync)
			{
				character.Tutorial = (int)E_TutorialType.Skip;
			}
			click("UI Root/UpgradeShop UI/UpgradeShopTabWindow/BtnHelp");
			Assert.True(active(DialogPath));
			nextDialog();
			nextDialog();
			Assert.True(waitUntil(() => !TutorialUIManager.IsCreated));
			Engine.Step(60);
			Assert.Equal((int)E_TutorialType.Skip, character.Tutorial);
		}

		/// <summary>The arrow window shows, its opening over the widget at the path.</summary>
		static void assertArrowAt(string path)
		{
			Assert.True(active(ArrowPath));
			Assert.Same(GameObject.Find(path).transform, GameObject.Find(ArrowPath + "/Blank").GetComponent<UIWidget>().leftAnchor.target);
		}

		/// <summary>A dialog line still being typed out: a touch shows it whole, the next goes on.</summary>
		void nextDialog()
		{
			click(DialogPath);
			click(DialogPath);
		}
	}
}
