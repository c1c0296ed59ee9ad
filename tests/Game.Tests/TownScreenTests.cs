/*
 * Drives the town screen's world map, main mission, story book and achievement windows by clicks,
 * and checks both what the screen shows and the server's state. Each test enters the town through
 * toTown. An optional setup seeds cleared quests or claimed missions on the character before the
 * town shows. Changes made after entry go through progress, which runs the server's Progress
 * handler on the player's session, so the server pushes the change to the town. Some reward
 * requests call the managers directly, past disabled buttons, to check that the server itself
 * refuses them.
 */
using System;
using System.Linq;
using GameServer;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.MainMission;
using Script.UI.WorldMap;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	/// <summary>The town screen's buttons: world map, main mission, story book, achievements.</summary>
	public class TownScreenTests : GameTest
	{
		/// <summary>
		/// Paths for GameObject.Find. StagesPath and PagePath are built on MapPath and BookPath, so
		/// a renamed root needs only that one constant changed.
		/// </summary>
		const string TownWindowPath = "UI Root/Town UI/TownWindow";
		const string MapPath = "UI Root/WorldMap UI";
		const string StagesPath = MapPath + "/ChapterInfoWindow/StageList/WrapContent";
		const string MissionPath = "UI Root/MainMission UI";
		const string BookPath = "UI Root/StoryBook UI";
		const string PagePath = BookPath + "/StoryBookContentWindow";
		const string AchievePath = "UI Root/Achievement UI/AchievementWindow";

		[Fact]
		public void TheWorldMapShowsTheStagesOfTheQuestTable()
		{
			toTown("mapper", "Mara");
			click(TownWindowPath + "/BtnWorldMap");
			Assert.True(waitUntil(() => UIManagerSingleton<WorldMapUIManager>.IsCreated));
			// A few frames run after the map manager exists so that its chapters are laid out.
			// With nothing cleared, chapter 1 shows, chapter 2 is hidden and no chapter window is
			// open.
			Engine.Step(5);
			Assert.False(active(MapPath + "/ChapterInfoWindow"));
			Assert.False(active(MapPath + "/WorldMapWindow/Chapters/Chapter02"));
			Assert.True(active(MapPath + "/WorldMapWindow/Chapters/Chapter01"));

			click(MapPath + "/WorldMapWindow/Chapters/Chapter01");
			Assert.True(active(MapPath + "/ChapterInfoWindow"));
			// The quest table's first stage is labelled "01. Stage 1-1", and it can be readied
			// with no clears.
			Assert.Equal("01. Stage 1-1", label(StagesPath + "/Stage1/StageName"));
			Assert.True(enabled(StagesPath + "/Stage1/BtnReady"));

			// Back closes the chapter, then the map, and the town screen is there again.
			click(MapPath + "/WorldMapTitleWindow/BtnBack");
			Assert.False(active(MapPath + "/ChapterInfoWindow"));
			click(MapPath + "/WorldMapTitleWindow/BtnBack");
			// The second Back must leave no map manager created, and the town's map button must be
			// active again.
			Assert.False(UIManagerSingleton<WorldMapUIManager>.IsCreated);
			Assert.True(active(TownWindowPath + "/BtnWorldMap"));
		}

		[Fact]
		public void TheMapOpensTheStageAfterTheFurthestClearedAndShowsItsStars()
		{
			ServerCharacter character = toTown("mapper", "Mara");
			lock (server.State.Sync)
			{
				// Quest 10101 is cleared with 2 stars directly on the server, with no push. The
				// map, opened afterwards, must still show it: Stage1 has Star2 but not Star3,
				// Stage2 opens, and Stage3 stays locked.
				character.ClearQuest(10101, 2);
			}
			openChapter1();

			Assert.True(active(StagesPath + "/Stage1/Star/Star2"));
			Assert.False(active(StagesPath + "/Stage1/Star/Star3"));
			Assert.True(enabled(StagesPath + "/Stage2/BtnReady"));
			Assert.True(active(StagesPath + "/Stage2/LabelOpen"));
			Assert.False(enabled(StagesPath + "/Stage3/BtnReady"));
		}

		[Fact]
		public void AMainMissionDoneIsClaimedForItsRewardsAndTheNextBegins()
		{
			ServerCharacter character = toTown("missioner", "Mina");
			Assert.True(active(TownWindowPath + "/BtnMission"));
			Assert.False(active(TownWindowPath + "/BtnMission/Glow"));

			// The stage the first mission asks for is cleared: the server tells the town.
			progress("missioner", c => c.ClearQuest(10101, 3));
			// The Glow on the mission button is the sign that the pushed progress arrived;
			// waitUntil runs frames until it shows.
			Assert.True(waitUntil(() => active(TownWindowPath + "/BtnMission/Glow")));

			click(TownWindowPath + "/BtnMission");
			Assert.Equal("Main Mission 1", label(MissionPath + "/LabelName"));
			Assert.Equal("1/1", label(MissionPath + "/LabelProgress"));
			click(MissionPath + "/BtnReward");
			// The claim's reply replaces the window's content with mission 2 at 0/1 and removes
			// the glow.
			Assert.True(waitUntil(() => label(MissionPath + "/LabelName") == "Main Mission 2"));
			Assert.Equal("0/1", label(MissionPath + "/LabelProgress"));
			Assert.False(active(TownWindowPath + "/BtnMission/Glow"));

			// The table's gifts: 500 gold, 10 diamonds, three of the potion.
			Assert.Equal(500, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold);
			// Rewards are checked on both sides: gold in the client's saved data and on the
			// character, diamonds on the account, and 3 of item 280001 in a single stack.
			lock (server.State.Sync)
			{
				Assert.Equal(500, character.Gold);
				Assert.Equal(10, account("missioner").Dia);
				Assert.Equal(3, character.Items.Single(i => i.ItemId == 280001).Size);
			}
		}

		[Fact]
		public void AClaimOfAMissionNotDoneIsRefused()
		{
			toTown("missioner", "Mina");
			click(TownWindowPath + "/BtnMission");
			Assert.False(enabled(MissionPath + "/BtnReward"));
			// Asked all the same, the server refuses and the game shows its failure.
			NonCreateSingleton<QuestManager>.Instance.SendMainMissionReward();
			// A message box with BtnOK is the refusal, and the window keeps mission 1.
			Assert.True(waitUntil(() => active(MessageBoxPath + "/BtnOK")));
			Assert.Equal("Main Mission 1", label(MissionPath + "/LabelName"));
		}

		[Fact]
		public void TheLastMissionsRewardTakenHidesTheButtonAndIsNotGivenTwice()
		{
			ServerCharacter character = toTown("missioner", "Mina", setup: c =>
			{
				// Before entry, three stages are cleared and missions 1 and 2 are marked rewarded.
				// Mission 3 is therefore claimable, and the glow shows at once.
				foreach (int quest in new[] { 10101, 10102, 10103 }) c.ClearQuest(quest, 3);
				c.MainMissionsRewarded.UnionWith(new[] { 1, 2 });
			});
			Assert.True(active(TownWindowPath + "/BtnMission/Glow"));
			click(TownWindowPath + "/BtnMission");
			Assert.Equal("Main Mission 3", label(MissionPath + "/LabelName"));
			click(MissionPath + "/BtnReward");
			// After this claim the mission button itself is gone.
			Assert.True(waitUntil(() => !active(TownWindowPath + "/BtnMission")));

			NonCreateSingleton<QuestManager>.Instance.SendMainMissionReward();
			Assert.True(waitUntil(() => active(MessageBoxPath + "/BtnOK")));
			lock (server.State.Sync)
			{
				// Gold must stand at 1500 after both requests; the refused second one adds
				// nothing.
				Assert.Equal(1500, character.Gold);
			}
		}

		[Fact]
		public void TheStoryBookShowsThePagesOfTheStagesCleared()
		{
			toTown("reader", "Rhea");
			Assert.False(active(TownWindowPath + "/BtnStoryBook/Icon"));
			// A stage cleared opens its page: the server tells the town.
			progress("reader", c => c.ClearQuest(10101, 3));
			Assert.True(waitUntil(() => active(TownWindowPath + "/BtnStoryBook/Icon")));

			click(TownWindowPath + "/BtnStoryBook");
			// Opening the book clears the new-page icon. The festival page shows first, and Tab01
			// switches to chapter 1, page 1.
			Assert.False(active(TownWindowPath + "/BtnStoryBook/Icon"));
			Assert.True(waitUntil(() => label(PagePath + "/DescriptionScroll/LabelDescription") == "The story of the town's festival."));
			click(BookPath + "/StoryBookWindow/Tab/Tab01");
			Assert.True(waitUntil(() => label(PagePath + "/DescriptionScroll/LabelDescription") == "The story of chapter 1, page 1."));
			Assert.Equal("Chapter 1. Chapter 1 - Page 1", label(PagePath + "/LabelPageName"));
			Assert.False(active(PagePath + "/LabelNoPage"));

			click(PagePath + "/IconRight/BtnRight");
			Assert.Equal("Chapter 1. Chapter 1 - Page 2", label(PagePath + "/LabelPageName"));
			// Page 2 has its name, but its stage is not cleared, so LabelNoPage replaces the
			// description.
			Assert.True(active(PagePath + "/LabelNoPage"));
			Assert.False(active(PagePath + "/DescriptionScroll/LabelDescription"));
		}

		[Fact]
		public void AnAchievementReachedIsClaimedForItsReward()
		{
			toTown("achiever", "Ava");
			Assert.False(active(TownWindowPath + "/Quick/btnAchievement/IconNew"));
			// Three stages cleared today: the daily achievement is reached and the server tells the town.
			progress("achiever", c => { foreach (int quest in new[] { 10101, 10102, 10103 }) c.ClearQuest(quest, 3); });
			// Clearing 10101 to 10103 through progress reaches "Clear 3 stages today", and the
			// IconNew on the quick button shows the push arrived.
			Assert.True(waitUntil(() => active(TownWindowPath + "/Quick/btnAchievement/IconNew")));

			click(TownWindowPath + "/Quick/btnAchievement");
			Assert.False(active(TownWindowPath + "/Quick/btnAchievement/IconNew"));
			// The bars fill after the window opens, so the lookup by title is polled.
			Assert.True(waitUntil(() => bar("Clear 3 stages today") != null));
			string stages = bar("Clear 3 stages today");
			Assert.Equal("3/3", label(stages + "/LabelSliderValue"));
			Assert.Equal("0/30", label(bar("Defeat 30 monsters today") + "/LabelSliderValue"));
			Assert.True(active(AchievePath + "/Tabs/Daily/New"));

			click(stages + "/BtnReceive");
			// Once received, the bar's button reads "Received" and is disabled, and the Daily
			// tab's New mark goes away.
			Assert.True(waitUntil(() => label(bar("Clear 3 stages today") + "/BtnReceive/Label") == "Received"));
			Assert.False(enabled(bar("Clear 3 stages today") + "/BtnReceive"));
			Assert.False(active(AchievePath + "/Tabs/Daily/New"));

			// The 10 diamonds wait in the gift box, as the mail button shows; received, they are on the screen.
			click(AchievePath + "/BtnClose");
			// The 10 diamonds go to the gift box, not to the balance: the diamond label stays 0
			// until the gift in Cell0 is received.
			Assert.True(waitUntil(() => active(TownWindowPath + "/BtnMail/MailNewIcon")));
			Assert.Equal("0", label(TownWindowPath + "/Coins/Dia/LabelValue"));
			click(TownWindowPath + "/BtnMail");
			const string Gift0 = "UI Root/MailBox UI/GiftListWindow/List/WrapContent/Cell0";
			Assert.True(waitUntil(() => active(Gift0)));
			click(Gift0 + "/BtnReceive");
			Assert.True(waitUntil(() => label(TownWindowPath + "/Coins/Dia/LabelValue") == "10"));
			// This read of the server account is not under server.State.Sync.
			Assert.Equal(10, account("achiever").Dia);
		}

		[Fact]
		public void AnAchievementNotReachedOrAlreadyRewardedIsRefused()
		{
			toTown("achiever", "Ava", setup: c => { foreach (int quest in new[] { 10101, 10102, 10103 }) c.ClearQuest(quest, 3); });
			Assert.True(active(TownWindowPath + "/Quick/btnAchievement/IconNew"));
			click(TownWindowPath + "/Quick/btnAchievement");
			Assert.True(waitUntil(() => bar("Clear 3 stages today") != null));
			click(bar("Clear 3 stages today") + "/BtnReceive");
			Assert.True(waitUntil(() => label(bar("Clear 3 stages today") + "/BtnReceive/Label") == "Received"));

			// Asked again, and for one not reached (30 monsters), the server refuses both.
			NonCreateSingleton<AchievementManager>.Instance.SendAchieveReward(1);
			// Achievement 1 asked for again, and achievement 2 never reached, each bring a message
			// box. The first box is closed so that the second can be seen.
			Assert.True(waitUntil(() => active(MessageBoxPath + "/BtnOK")));
			click(MessageBoxPath + "/BtnOK");
			NonCreateSingleton<AchievementManager>.Instance.SendAchieveReward(2);
			Assert.True(waitUntil(() => active(MessageBoxPath + "/BtnOK")));
			lock (server.State.Sync)
			{
				// A single gift on the account means only the first claim paid out.
				Assert.Single(account("achiever").Gifts);
			}
		}

		/// <summary>The path of the achievement list's bar with that title, or null.</summary>
		private static string bar(string title)
		{
			// Only slots Bar1 to Bar5 are searched, and the first active one whose title matches
			// wins. A title outside them, or on a hidden bar, gives null.
			for (int i = 1; i <= 5; i++)
			{
				string path = AchievePath + "/List/WrapContent/Bar" + i;
				if (active(path) && label(path + "/LabelTitle") == title) return path;
			}
			return null;
		}

		/// <summary>A change of the playing character's progress on the server (a stage cleared ...), with what it pushes.</summary>
		private void progress(string accountName, Action<ServerCharacter> change)
		{
			lock (server.State.Sync)
			{
				// Last takes the final matching session in Users and throws if no session has that
				// account name.
				Session session = server.State.Users.Values.Last(s => s.Account != null && s.Account.Name == accountName);
				server.Handlers.Progress(session, change);
			}
		}

		private void openChapter1()
		{
			click(TownWindowPath + "/BtnWorldMap");
			Assert.True(waitUntil(() => UIManagerSingleton<WorldMapUIManager>.IsCreated));
			// Frames run as in the first map test before chapter 1 is clicked.
			Engine.Step(5);
			click(MapPath + "/WorldMapWindow/Chapters/Chapter01");
		}

		private static bool enabled(string path)
		{
			// GameObject.Find and GetComponent results are used without a null check, so a wrong
			// path or a missing UIButton throws here.
			return GameObject.Find(path).GetComponent<UIButton>().isEnabled;
		}
	}
}
