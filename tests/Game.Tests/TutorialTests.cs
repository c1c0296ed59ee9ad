using GameServer;
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Character;
using Script.UI.Town;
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

		/// <summary>A dialog line is read to its end (it is typed out over a few seconds), then a touch goes on.</summary>
		void nextDialog()
		{
			Engine.Step(300);
			click(DialogPath);
		}
	}
}
