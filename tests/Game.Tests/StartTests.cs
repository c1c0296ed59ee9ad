using System.Collections.Generic;
using Script.GameSystem.Manager;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	public class StartTests : EngineTest
	{
		[Fact]
		public void LoadLevelChangesSceneBehindTheLoadingScreen()
		{
			var steps = new List<string>();
			Engine.Scenes.Clear();
			Engine.Scenes.Add(new SceneDef("ManagerLoading"));
			new GameObject("LoadingManager").AddComponent<LoadingManager>();
			LoadingManager.OnFadeInEnd += () => steps.Add("fade in " + LoadingManager.loadedLevelName);
			LoadingManager.OnFadeOutEnd += () => steps.Add("fade out " + LoadingManager.loadedLevelName);

			LoadingManager.Instance.LoadLevel("ManagerLoading", E_FADE_EFFECT.FadeInOut);
			Assert.True(LoadingManager.IsVisible);
			Engine.StepUntil(() => !LoadingManager.IsVisible);

			Assert.Equal("ManagerLoading", LoadingManager.loadedLevelName);
			Assert.Equal(new[] { "fade in ", "fade out ManagerLoading" }, steps);
			Assert.NotNull(LoadingManager.Instance);
			Assert.Null(LoadingManager.OnFadeOutEnd);
		}
	}
}
