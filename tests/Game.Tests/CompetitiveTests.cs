using System;
using GameServer;
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.InfinityForest;
using Script.UI.League;
using Script.UI.LeagueResult;
using Script.UI.PvXSelect;
using Script.UI.TagMatch;
using Script.UI.WorldMap;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	/// <summary>The competitive modes from the world map: the PvP mode picker, the league, the tag match, the Infinity Forest, the trial tower.</summary>
	public class CompetitiveTests : GameTest
	{
		const string MapPath = "UI Root/WorldMap UI";
		const string PvXPath = "UI Root/PvXSelect UI/PvXSelectWindow";
		const string LeaguePath = "UI Root/League UI";
		const string TablePath = LeaguePath + "/LeagueHomeWindow/List/WrapContent";
		const string TagPath = "UI Root/TagMatch UI";
		const string ForestPath = "UI Root/InfinityForest UI";
		const string GainPath = "UI Root/Battle UI/BattleGainInfoWindow/Widget/GainInfo";

		[Fact]
		public void ThePvPEntryOfTheMapOffersTheLeagueAndTheTagMatch()
		{
			toLeagueTown("picker", "Pia");
			openPvP();
			Assert.True(active(PvXPath + "/League/BtnGO"));

			click(PvXPath + "/TagMatch/BtnGO");
			Assert.False(UIManagerSingleton<PvXSelectUIManager>.IsCreated);
			Assert.True(UIManagerSingleton<TagMatchUIManager>.IsCreated);
			click(TagPath + "/TagMatchTitleWindow/btnBack");

			openPvP();
			click(PvXPath + "/League/BtnGO");
			Assert.True(UIManagerSingleton<LeagueUIManager>.IsCreated);
		}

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
		}

		[Fact]
		public void AGivenUpFightIsLostAndItsRetryWantsDiamonds()
		{
			ServerCharacter rival = seedCharacter("rival", "Rory", 2, 1);
			lock (server.State.Sync) rival.Level = 5;
			ServerCharacter character = toLeagueTown("loser", "Lou");
			startLeagueFight();

			// Giving up in the pause window once the fight is on ends it lost: the defender gets 3 points.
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
				Assert.Equal(0, character.Gold);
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

		[Fact]
		public void TwoPlayersAreMatchedIntoOneTagMatch()
		{
			ServerCharacter other = seedCharacter("tagger", "Tag", 3, 2);
			ServerCharacter character = toLeagueTown("matcher", "Mat");
			openPvP();
			click(PvXPath + "/TagMatch/BtnGO");
			click(TagPath + "/TagMatchMyInfoWindow/btnReady");
			Assert.True(active(TagPath + "/TagMatchReadyWindow/btnStart"));
			click(TagPath + "/TagMatchReadyWindow/btnStart");
			Assert.True(active(TagPath + "/TagMatchMatchingWindow"));
			Engine.Step(30);
			Assert.Equal(MultiDungeonManager.DungeonType.None, MultiDungeonManager.Instance.DGType);

			// The other player asks for a match too: both are matched, get ready and load the stage.
			using (var second = new OtherPlayer(server, other))
			{
				Assert.Equal(1, second.Request(Handlers.REQUEST_MATCH_PVPTAG).GetByte("0"));
				Assert.Equal(character.Id + "," + other.Id, second.Receive(Handlers.RESULT_DUNGEON_MATCH_PVP).GetUtfString("3"));
				second.Send(Handlers.REQUEST_CONSUME_CASHITEM_PVP);
				Assert.True(waitUntil(() => LoadingManager.loadedLevelName == "Ch29_S01" && !LoadingManager.IsVisible));
				Assert.NotNull(second.Take(Handlers.RESULT_DUNGEON_LOAD_PVP));
				second.Send(Handlers.REQUEST_DUNGEON_LOAD_COMPLETE_PVP);
				Assert.True(waitUntil(() => MultiDungeonManager.Instance.IsDungeonPlaying));
				Assert.Equal(MultiDungeonManager.DungeonType.PvP, MultiDungeonManager.Instance.DGType);
				// The other team's fighter stands on its place in the stage.
				FriendData rival = Array.Find(UnityEngine.Object.FindObjectsOfType<FriendData>(), f => f.CharacterName == "Tag");
				Assert.NotNull(rival);
				Assert.True(rival.transform.position.y > -100);
			}
		}

		[Fact]
		public void AnInfinityForestRunClearsItsWavesUntilThePlayerFalls()
		{
			ServerCharacter character = toTown("forester", "For", setup: c =>
			{
				c.Level = 10;
				c.BattlePoint = 5;
			});
			// The world map's forest entry stays hidden (the game locks it); the forest opens as the
			// result window's retry opens it: the world map with the forest's screen and its ranking.
			QuestManager.Instance.StartInfinityForest();
			Assert.True(waitUntil(() => UIManagerSingleton<InfinityForestUIManager>.IsCreated && active(MapPath + "/QuickButtonWindow/BtnStart")
				&& QuestManager.Instance.InfinityNo == 1));
			Assert.Equal("Unranked", label(ForestPath + "/InfinityForestTabWindow/labelRank"));

			click(MapPath + "/QuickButtonWindow/BtnStart");
			Assert.True(waitUntil(() => LoadingManager.loadedLevelName == "Ch60_S01" && !LoadingManager.IsVisible && !StageManager.Instance.TimePause));
			Assert.Equal("Wave : 1", label(GainPath + "/labelWave"));

			// The first wave's monsters fall: the second wave comes.
			fightUntil(() => label(GainPath + "/labelWave") == "Wave : 2");
			Assert.True(waitUntil(() => EnemyManager.Instance.GetEnemyCount == 2));
			lock (server.State.Sync)
			{
				Assert.Equal(100, character.ForestBestScore);
				Assert.Equal(1000, character.Gold);
				Assert.Equal(4, character.BattlePoint);
			}

			// The player falls: the run's result shows the wave reached, its points and gold.
			PlayerHealth health = CharacterManager.Instance.m_PlayerHealth;
			health.AdjustCurrentHealth(-health.CurHealth, null);
			string result = "UI Root/StageResult UI/InfinityResultWindow/Widget";
			Assert.True(waitUntil(() => active(result + "/BtnRetry")));
			Assert.Equal("Wave 2", label(result + "/labelWaveCount"));
			Assert.Equal("100", label(result + "/labelScore"));
			Assert.Equal("1000", label(result + "/labelGold"));

			// Retry opens the forest again, with the run's points in the player's best.
			click(result + "/BtnRetry");
			Assert.True(waitUntil(() => UIManagerSingleton<InfinityForestUIManager>.IsCreated && label(ForestPath + "/InfinityForestTabWindow/labelWaveCount") == "1"));
			Assert.Equal("For", label(ForestPath + "/InfinityForestRankWindow/List/WrapContent/Bar1/labelCharName"));
		}

		[Fact]
		public void ARestFloorOfTheTrialTowerReportsItsProgressAndOpensItsPortal()
		{
			ServerCharacter character = toTowerFloor("climber", "Cli", 320101);
			Assert.True(waitUntil(portalOpen));
			lock (server.State.Sync)
			{
				Assert.Equal(320101, character.TrialTowerFloor);
			}
		}

		[Fact]
		public void ADefenceFloorIsClearedOnceFiftyMonstersHaveFallen()
		{
			toTowerFloor("defender", "Def", 320102);
			Assert.False(portalOpen());
			fightUntil(() => InfinityTowerType.Instance.IsClear, 1000);
			Assert.True(waitUntil(portalOpen));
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

		/// <summary>
		/// A strong character starts the trial tower's floor (nothing on the screens leads to the tower:
		/// the stage starts as the game's StageManager starts it); the floor is loaded and its start
		/// animation over.
		/// </summary>
		ServerCharacter toTowerFloor(string accountName, string name, int questId)
		{
			ServerCharacter character = toTown(accountName, name, setup: c => c.Level = 20);
			Assert.True(StageManager.Instance.StartMission(questId, E_StageBuffType.None));
			Assert.True(waitUntil(() => LoadingManager.loadedLevelName.StartsWith("Ch32") && !LoadingManager.IsVisible && !StageManager.Instance.TimePause));
			return character;
		}

		/// <summary>The stage's portal shows.</summary>
		static bool portalOpen()
		{
			return GameObject.FindWithTag("Portal").transform.FindChild("EF_Portal").gameObject.activeInHierarchy;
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
