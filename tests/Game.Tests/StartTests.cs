using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	public class StartTests : EngineTest
	{
		[Fact]
		public void TheFirstSceneHandsOnAndItsAnimationEventLoadsManagerLoading()
		{
			var scenes = new List<string>();
			Engine.SceneLoaded += scenes.Add;

			Player.Program.Start();

			Assert.Equal(new[] { "Start", "ManagerLoading" }, scenes.Take(2));
			// StartScene.Awake: the stored town graphics mode is written back, the screen never sleeps,
			// and the screen registry listens for scene changes.
			Assert.True(PlayerPrefs.HasKey(OptionManager.Mode.Graphic.ToString()));
			Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
			var onSceneChangeEnd = (Action)typeof(LoadingManager).GetField("OnSceneChangeEnd", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			Assert.Contains(onSceneChangeEnd.GetInvocationList(), d => d.Method.DeclaringType == typeof(UIManagerSingleton));
		}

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
			Assert.Equal(new[] { "fade in ManagerLoading", "fade out ManagerLoading" }, steps);
			Assert.Null(LoadingManager.OnFadeOutEnd);
		}

		[Fact]
		public void ProtocolsAndResultCodesAreFoundByTheirKeys()
		{
			Assert.Same(Protocol.CHARACTER_LIST, Protocol.GetByKey("12"));
			Assert.Null(Protocol.GetByKey("no such key"));
			Assert.Contains(Protocol.LOGIN_SERVER_INFO, Protocol.GetValues());
			Assert.Same(ResultCode.SUCCESS, ResultCode.GetByKey((byte)1));
			Assert.Equal(E_LocalizeKey.A7, ResultCode.GetByKey((byte)0).Value);
			// A short key is cut to its low byte: 257 is SUCCESS; 21 is a gap in the codes.
			Assert.Same(ResultCode.SUCCESS, ResultCode.GetByKey((short)257));
			Assert.Null(ResultCode.GetByKey((byte)21));
		}

		[Fact]
		public void AReplyIsJudgedByItsResultCode()
		{
			var results = new List<(bool, ResultCode)>();
			Protocol.OnSFSEvent record = (ok, obj, code) => results.Add((ok, code));
			Protocol.SERVER_TIME.AddEvent(record);
			try
			{
				Protocol.SERVER_TIME.Receive(SFSObject.NewInstance());
				var notFound = SFSObject.NewInstance();
				notFound.PutByte("0", ResultCode.NOT_ENOUGHT_GOLD.Key);
				Protocol.SERVER_TIME.Receive(notFound);
				var unknown = SFSObject.NewInstance();
				unknown.PutByte("0", 21);
				Protocol.SERVER_TIME.Receive(unknown);
			}
			finally { Protocol.SERVER_TIME.RemoveEvent(record); }

			Assert.Equal(new[] { (true, ResultCode.SUCCESS), (false, ResultCode.NOT_ENOUGHT_GOLD), (false, ResultCode.FAIL) }, results);
		}
	}
}
