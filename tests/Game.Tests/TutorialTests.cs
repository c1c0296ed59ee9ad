using GameServer;
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Character;
using Script.UI.Tutorial;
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

		/// <summary>A dialog line still being typed out: a touch shows it whole, the next goes on.</summary>
		void nextDialog()
		{
			click(DialogPath);
			click(DialogPath);
		}
	}
}
