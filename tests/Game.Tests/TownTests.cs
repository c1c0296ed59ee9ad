using System.Linq;
using GameServer;
using Script.GameSystem.Manager;
using Script.UI.Town;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	/// <summary>The town jobs through the game's code, from the program's start.</summary>
	public class TownTests : GameTest
	{
		[Fact]
		public void StartingWithAFinishedTutorialEntersTheTown()
		{
			toTown("towner", "Tess");

			Assert.True(TownUIManager.IsVisible);
			Assert.NotNull(GameObject.Find("UI Root/Town UI/TownWindow/BtnWorldMap"));
		}
	}
}
