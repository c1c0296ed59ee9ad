/*
 * Checks start-up and how a server reply is judged. Starting the player program must load the
 * "Start" scene and then "ManagerLoading", and must leave the Start scene's settings in place. A
 * reply's outcome comes from the byte stored under key "0".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
			// The handler is attached before Start so that the first scene load is recorded; the
			// list keeps load order for the Take(2) check.
			Engine.SceneLoaded += scenes.Add;

			Player.Program.Start();

			Assert.Equal(new[] { "Start", "ManagerLoading" }, scenes.Take(2));
			// StartScene.Awake: the stored town graphics mode is written back, the screen never sleeps,
			// and the screen registry listens for scene changes.
			Assert.True(PlayerPrefs.HasKey(OptionManager.Mode.Graphic.ToString()));
			Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
			// OnSceneChangeEnd is private and static, so it is read by reflection. If the field
			// were renamed, GetField would return null and the test would throw a null reference
			// instead of failing an assertion.
			var onSceneChangeEnd = (Action)typeof(LoadingManager).GetField("OnSceneChangeEnd", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			Assert.Contains(onSceneChangeEnd.GetInvocationList(), d => d.Method.DeclaringType == typeof(UIManagerSingleton));
		}

		[Fact]
		public void AReplyIsJudgedByItsResultCode()
		{
			var results = new List<(bool, ResultCode)>();
			Protocol.OnSFSEvent record = (ok, obj, code) => results.Add((ok, code));
			// The handler is removed in the finally, even if Receive throws, so the shared
			// SERVER_TIME entry does not keep calling it in later tests.
			Protocol.SERVER_TIME.AddEvent(record);
			try
			{
				// An empty object has no "0" byte and must come back as (true, SUCCESS).
				// NOT_ENOUGHT_GOLD's key must come back as itself with false, and the byte 21 must
				// come back as FAIL.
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
