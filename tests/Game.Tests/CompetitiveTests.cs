using System;
using GameServer;
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.League;
using Script.UI.LeagueResult;
using Script.UI.PvXSelect;
using Script.UI.Town;
using Script.UI.WorldMap;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	/// <summary>The league from the world map's PvP mode picker.</summary>
	public class CompetitiveTests : GameTest
	{
		const string MapPath = "UI Root/WorldMap UI";
		const string PvXPath = "UI Root/PvXSelect UI/PvXSelectWindow";
		const string LeaguePath = "UI Root/League UI";
		const string TablePath = LeaguePath + "/LeagueHomeWindow/List/WrapContent";

		[Fact]
		public void ALeagueFightAgainstTheOtherMembersCopyIsWonForPointsAndGold()
		{
			ServerCharacter rival = seedCharacter("rival", "Rory", 2, 1);
			lock (server.State.Sync) rival.Level = 5;
			// A stronger character than the rival's copy.
			ServerCharacter character = toLeagueTown("leaguer", "Lee", level: 20);
			startLeagueFight();

			PlayerHealth copy = GameObject.FindWithTag("AIPlayer").GetComponent<PlayerHealth>();
			fightUntil(() => copy.IsDie);
			Assert.True(waitUntil(() => active("UI Root/LeagueResult UI/LeagueResultWindow/BtnClose")));
			Assert.Equal("9", label("UI Root/LeagueResult UI/LeagueResultWindow/LabelGetPointValue"));
			Assert.Equal("100", label("UI Root/LeagueResult UI/LeagueResultWindow/LabelGetGold"));
			lock (server.State.Sync)
			{
				Assert.Equal(9, character.LeaguePoint);
				Assert.Equal(-5, rival.LeaguePoint);
				Assert.Equal(100, character.Gold);
			}

			// Closing the result goes back to the league's table, where the first game is won.
			click("UI Root/LeagueResult UI/LeagueResultWindow/BtnClose");
			Assert.True(waitUntil(() => active(TablePath + "/Bar2/Other/Attack/1")));
			Assert.True(UIManagerSingleton<WorldMapUIManager>.IsCreated);
			Assert.Equal("Lee", label(TablePath + "/Bar1/CharInfo/LabelCharName"));
			Assert.Equal("Win", label(TablePath + "/Bar2/Other/Attack/1/Label"));

			// The back buttons lead to the town, and the world map opened over the league's scene
			// closes once the town is loaded.
			click(LeaguePath + "/LeagueTitleWindow/BtnBack");
			click("UI Root/WorldMap UI/WorldMapTitleWindow/BtnBack");
			Assert.True(waitUntil(() => LoadingManager.LevelIsTown && !LoadingManager.IsVisible && TownUIManager.IsCreated));
			Assert.True(waitUntil(() => !UIManagerSingleton<WorldMapUIManager>.IsCreated));
		}

		[Fact]
		public void AGivenUpFightIsLostAndItsRetryWantsDiamonds()
		{
			ServerCharacter rival = seedCharacter("rival", "Rory", 2, 1);
			lock (server.State.Sync) rival.Level = 5;
			ServerCharacter character = toLeagueTown("loser", "Lou");
			startLeagueFight();

			// Giving up in the pause window once the fight is on ends it lost: the defender gets 3 points;
			// the gold the result shows is paid for a loss too.
			Assert.True(waitUntil(() => GameObject.FindWithTag("AIPlayer").GetComponent<PlayerAI>().AICode != null));
			click("UI Root/LeagueBattle UI/LeagueBattleWindow/BtnSetting");
			click("UI Root/Battle UI/BattlePauseWindow/Widget/BtnQuit");
			click(MessageBoxPath + "/BtnYes");
			Assert.True(waitUntil(() => active("UI Root/LeagueResult UI/LeagueResultWindow/BtnClose")));
			Assert.Equal("0", label("UI Root/LeagueResult UI/LeagueResultWindow/LabelGetPointValue"));
			lock (server.State.Sync)
			{
				Assert.Equal(0, character.LeaguePoint);
				Assert.Equal(3, rival.LeaguePoint);
				Assert.Equal(100, character.Gold);
			}
			click("UI Root/LeagueResult UI/LeagueResultWindow/BtnClose");

			// The lost game may be fought again for diamonds; without them the retry is refused.
			Assert.True(waitUntil(() => active(TablePath + "/Bar1/Other/Attack/1")));
			click(TablePath + "/Bar1/Other/Attack/1");
			click(MessageBoxPath + "/BtnYes");
			Assert.True(active("UI Root/Notice UI"));
			Assert.Equal("You do not have enough diamonds.", label("UI Root/Notice UI/Label"));
			Assert.True(UIManagerSingleton<LeagueUIManager>.Instance.IsClickAble);
		}

		[Fact]
		public void AFightTheServerRefusesLeavesTheTableClickable()
		{
			ServerCharacter rival = seedCharacter("rival", "Rory", 2, 1);
			lock (server.State.Sync) rival.Level = 5;
			toLeagueTown("refused", "Ref");
			openPvP();
			click(PvXPath + "/League/BtnGO");
			Assert.True(waitUntil(() => active(TablePath + "/Bar1/Other/BtnBattle")));

			// The rival has left this league meanwhile: the server refuses the fight.
			lock (server.State.Sync) rival.LeagueGrade = 2;
			click(TablePath + "/Bar1/Other/BtnBattle");
			click(MessageBoxPath + "/BtnYes");
			Assert.True(waitUntil(() => active(MessageBoxPath + "/BtnOK")));
			click(MessageBoxPath + "/BtnOK");
			Assert.True(UIManagerSingleton<LeagueUIManager>.Instance.IsClickAble);
		}

		[Fact]
		public void TheSeasonsEndPaysTheRanksRewardsAndKeepsItsTable()
		{
			ServerCharacter rival = seedCharacter("rival", "Rory", 2, 1);
			lock (server.State.Sync)
			{
				rival.Level = 5;
				rival.LeaguePoint = 20;
				server.State.LeagueEnd = server.State.NowMillis() - 1;
			}
			ServerCharacter character = toLeagueTown("season", "Sea", setup: c => c.LeaguePoint = 9);
			openPvP();
			click(PvXPath + "/League/BtnGO");
			Assert.True(waitUntil(() => active(TablePath + "/Bar2")));
			Assert.False(active(LeaguePath + "/LeagueBeforeResultWindow"));
			lock (server.State.Sync)
			{
				// Every rank of the beginners' league gets 10 diamonds, the first 1000 gold more and the
				// second 500 (LeagueRewardData), as the rewards tab shows them.
				Assert.Equal(10, account("rival").Dia);
				Assert.Equal(10, account("season").Dia);
				Assert.Equal(1000, rival.Gold);
				Assert.Equal(500, character.Gold);
				Assert.Equal(0, character.LeaguePoint);
				Assert.Equal(2, server.State.LeagueNo);
			}

			click(LeaguePath + "/LeagueTabWindow/BasicTab/Reward");
			Assert.Equal("10", label(LeaguePath + "/LeagueRewardWindow/Beginner/common/Item1/Scale/LabelOptionValue"));
			Assert.Equal("1000", label(LeaguePath + "/LeagueRewardWindow/Beginner/1st/Item1/Scale/LabelOptionValue"));
			Assert.Equal("500", label(LeaguePath + "/LeagueRewardWindow/Beginner/2nd/Item1/Scale/LabelOptionValue"));
			click(LeaguePath + "/LeagueTabWindow/BasicTab/Home");

			// Last season's table keeps the points and the order.
			click(LeaguePath + "/LeagueHomeWindow/BtnBeforeResult");
			string before = LeaguePath + "/LeagueBeforeResultWindow/List/WrapContent";
			Assert.True(waitUntil(() => label(before + "/Bar1/CharInfo/LabelCharName") == "Rory"));
			Assert.Equal("Sea", label(before + "/Bar2/CharInfo/LabelCharName"));
		}

		// ---- steps ----

		/// <summary>Presses the attack button until the condition holds (at most 200 presses).</summary>
		static void fightUntil(Func<bool> condition, int presses = 200)
		{
			const string btnAttack = "UI Root/Control UI/ControlWindow/Widget/BtnBattle/BtnA";
			for (int i = 0; i < presses && !condition(); i++)
			{
				if (active(btnAttack)) Player.Program.Run("click " + btnAttack);
				else Engine.Step(Player.Program.SettleFrames);
			}
			Assert.True(condition());
		}

		/// <summary>A character of the league's level in the town.</summary>
		ServerCharacter toLeagueTown(string accountName, string name, byte job = 1, short level = 5, Action<ServerCharacter> setup = null)
		{
			return toTown(accountName, name, job, setup: c =>
			{
				c.Level = level;
				if (setup != null) setup(c);
			});
		}

		/// <summary>From the town to the league's table, where the first member (the rival, not the player) is attacked; the fight begins.</summary>
		void startLeagueFight()
		{
			openPvP();
			click(PvXPath + "/League/BtnGO");
			Assert.True(waitUntil(() => active(TablePath + "/Bar1/Other/BtnBattle")));
			click(TablePath + "/Bar1/Other/BtnBattle");
			click(MessageBoxPath + "/BtnYes");
			Assert.True(waitUntil(() => LoadingManager.loadedLevelName == "LeagueStage" && !LoadingManager.IsVisible));
			Assert.True(waitUntil(() => GameObject.FindWithTag("AIPlayer") != null));
		}

		/// <summary>The world map and its PvP entry: the mode picker opens.</summary>
		void openPvP()
		{
			if (!UIManagerSingleton<WorldMapUIManager>.IsCreated)
			{
				click("UI Root/Town UI/TownWindow/BtnWorldMap");
				Assert.True(waitUntil(() => UIManagerSingleton<WorldMapUIManager>.IsCreated));
				Engine.Step(5);
			}
			click(MapPath + "/WorldMapWindow/Contents/League");
			Assert.True(UIManagerSingleton<PvXSelectUIManager>.IsCreated);
		}
	}
}
