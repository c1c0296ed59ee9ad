using System.IO;
using System.Linq;
using GameServer;
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.Login.Line;
using Script.UI.Common;
using Script.UI.Town;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The LINE jobs through the game's code, from the program's start with the LINE login chosen
	/// (the player's start option --login LINE) and the LINE sign-in stand-in's setting: Aki (U100),
	/// whose LINE friends are Ben (U200, who plays), Cleo (U300) and Dan (U400).
	/// </summary>
	public class LineTests : GameTest
	{
		const string Line = "UI Root/LineFriend UI";
		const string FriendCell = Line + "/LineFriendListWindow/Line/List/WrapContent/Cell";
		const string RankCell = Line + "/LineFriendRankingWindow/Line/List/WrapContent/Cell";
		const string InviteCell = Line + "/LineFriendInviteWindow/Line/List/WrapContent/Cell";

		public LineTests()
		{
			Player.SceneTable.LoginType = "LINE";
		}

		public override void Dispose()
		{
			Player.SceneTable.LoginType = null;
			base.Dispose();
		}

		/// <summary>The LINE account signed in on the device: the stand-in's setting in the data folder.</summary>
		void lineAccount()
		{
			File.WriteAllText(Path.Combine(DataFolder, "line.json"), @"{""id"": ""U100"", ""name"": ""Aki"", ""friends"": [
				{""id"": ""U200"", ""name"": ""Ben"", ""game"": true}, {""id"": ""U300"", ""name"": ""Cleo""}, {""id"": ""U400"", ""name"": ""Dan""}]}");
		}

		/// <summary>The title's login button, the terms, the LINE login: the character screen.</summary>
		void lineLogin()
		{
			toTitle();
			click(TitleWindowPath + "/BtnLineLogin");
			acceptTerms();
			toCharacterScene();
		}

		/// <summary>Aki with a character that skipped the tutorials, in the town through the LINE login; Ben plays too.</summary>
		void lineToTown(System.Action<ServerCharacter> setup = null)
		{
			lineAccount();
			seedCharacter("U200", "Benedict", 2, 1).Level = 7;
			ServerCharacter aki = seedCharacter("U100", "Akira", 1, 1);
			aki.Tutorial = (int)E_TutorialType.Skip;
			setup?.Invoke(aki);
			lineLogin();
			enterTown();
		}

		void enterTown()
		{
			click(SelectWindowPath + "/BtnStart");
			Assert.True(waitUntil(() => LoadingManager.loadedLevelName == "Town" && !LoadingManager.IsVisible && TownUIManager.IsCreated));
		}

		/// <summary>The community button, then its LINE tab: the LINE friend list, or its guest panel.</summary>
		void openLineFriends(string panel = "Line")
		{
			click("UI Root/Town UI/TownWindow/Quick/btnCommunity");
			click("UI Root/Community UI/Tab/TabLineFriend");
			Assert.True(waitUntil(() => active(Line + "/LineFriendListWindow/" + panel)));
		}

		void confirm()
		{
			Assert.True(waitUntil(() => active(MessageBoxPath + "/BtnYes")));
			click(MessageBoxPath + "/BtnYes");
		}

		[Fact]
		public void AnInvitationListLongerThanItsCellsScrollsUnderTheFinger()
		{
			string friends = string.Join(", ", Enumerable.Range(0, 12).Select(i => "{\"id\": \"U" + (300 + i) + "\", \"name\": \"F" + i + "\"}"));
			File.WriteAllText(Path.Combine(DataFolder, "line.json"), "{\"id\": \"U100\", \"name\": \"Aki\", \"friends\": [" + friends + "]}");
			seedCharacter("U100", "Akira", 1, 1).Tutorial = (int)E_TutorialType.Skip;
			lineLogin();
			enterTown();
			openLineFriends();
			click(Line + "/LineFriendTabWindow/Tab/Invite");
			Assert.True(waitUntil(() => active(InviteCell + "4")));
			Assert.Equal("F4", label(InviteCell + "4/LabelLineID"));

			// The list follows the finger up; its cells fill with the rows further down, to the last.
			Player.Program.Run("drag \"" + Line + "/LineFriendInviteWindow/Line/List\" 0 1200 30");
			string[] shown = Enumerable.Range(0, 5).Select(i => label(InviteCell + i + "/LabelLineID")).OrderBy(n => int.Parse(n.Substring(1))).ToArray();
			Assert.Equal(new[] { "F7", "F8", "F9", "F10", "F11" }, shown);
		}

		[Fact]
		public void LineLoginReachesTheCharacterList()
		{
			lineAccount();
			seedCharacter("U100", "Akira", 1, 1);

			lineLogin();

			Assert.Equal("U100", NonCreateSingleton<LoginManager>.Instance.LoginID);
			Assert.Equal("Aki", NonCreateSingleton<LoginManager>.Instance.Nickname);
			Assert.Equal("Akira", label(SelectWindowPath + "/CharData/Slot0/SimpleInfo/LabelName"));
			// The next start signs in by itself.
			Assert.Equal(1, PlayerPrefs.GetInt("AUTO_LOGIN", 0));
		}

		[Fact]
		public void TheLineFriendListShowsTheSettingsFriendsTheRankingAndAnInvitation()
		{
			lineToTown();
			openLineFriends();

			// Ben plays (an account of his LINE id has a character); Cleo and Dan do not yet.
			Assert.True(waitUntil(() => label(Line + "/LineFriendListWindow/Line/LabelDescription") == "LINE friends 3"));
			Assert.Equal("Ben", label(FriendCell + "0/LabelLineID"));
			Assert.Equal("Benedict", label(FriendCell + "0/LabelCharName"));
			Assert.StartsWith("[FC8711]Lv.7 ", label(FriendCell + "0/LabelCharInfo"));
			Assert.Equal("Cleo", label(FriendCell + "1/LabelLineID"));
			Assert.Equal("Not playing yet", label(FriendCell + "1/LabelCharInfo"));
			Assert.False(active(FriendCell + "1/BtnSend"));
			Assert.Equal("Dan", label(FriendCell + "2/LabelLineID"));
			// Friend points go to Ben's gift box.
			click(FriendCell + "0/BtnSend");
			confirm();
			Assert.True(waitUntil(() => account("U200").Gifts.Count == 1));

			// The ranking: Ben (level 7), then Aki, then those who do not play.
			click(Line + "/LineFriendTabWindow/Tab/Rank");
			Assert.True(waitUntil(() => label(RankCell + "1/LabelLineID") == "Aki"));
			Assert.Equal("Ben", label(RankCell + "0/LabelLineID"));
			Assert.Equal("1", label(RankCell + "0/LabelRank"));
			Assert.Equal("Akira", label(RankCell + "1/LabelCharName"));
			Assert.Equal("My rank: 2", label(Line + "/LineFriendRankingWindow/Line/LabelMyRank"));
			Assert.Equal("Cleo", label(RankCell + "2/LabelLineID"));

			// The invitations: the LINE friends who do not play; one invited.
			click(Line + "/LineFriendTabWindow/Tab/Invite");
			Assert.True(waitUntil(() => active(InviteCell + "1")));
			Assert.Equal("Cleo", label(InviteCell + "0/LabelLineID"));
			Assert.Equal("Dan", label(InviteCell + "1/LabelLineID"));
			Assert.False(active(InviteCell + "2"));
			click(InviteCell + "0/BtnInvite");
			Assert.Equal("Invite Cleo to the game?", label(MessageBoxPath + "/LabelDesc"));
			confirm();
			Assert.True(waitUntil(() => label(Line + "/LineFriendInviteWindow/Line/LabelDescription") == "Friends invited: 1"));
			Assert.False(GameObject.Find(InviteCell + "0/BtnInvite").GetComponent<UIButtonHelper>().isEnabled);
			Assert.True(account("U100").LineInviteLocks.ContainsKey("U300"));
		}

		[Fact]
		public void SharingAnUnsealedItemPostsItOnTheLineTimeline()
		{
			ServerItem blade = null;
			// Sharing is offered for S-grade items.
			lineToTown(c => blade = giveSealedBlade(c));
			unseal(blade);
			const string Unseal = "UI Root/UnSealProduction UI/UnSealProductionWindow";

			click(Unseal + "/BtnShare");
			confirm();
			Assert.True(waitUntil(() => account("U100").LineTimeline.Count == 1));
			Assert.Equal(((byte)E_LineTimeLineType.ITEM_SEAL_OFF, "Unsealed a grade S item: " + InventoryManager.Instance.GetItem(ItemPos.INVEN, blade.ItemNo).mItem.Name), account("U100").LineTimeline[0]);
			Assert.True(waitUntil(() => !GameObject.Find(Unseal + "/BtnShare").GetComponent<UIButtonHelper>().isEnabled));
		}

		[Fact]
		public void SharingWhatATreasureBoxGavePostsItOnTheLineTimeline()
		{
			ServerItem box = null;
			// The gold key's box gives the sealed S-grade blade.
			lineToTown(c => { c.Items.Add(box = server.State.NewItem(900028)); c.Items.Add(server.State.NewItem(900026)); });
			unseal(box, "ConsumableItemSellWindow/Buttons/BtnEquip", "UI Root/SelectKey UI/SelectKeyWindow/Grid/Key3");

			click("UI Root/UnSealProduction UI/UnSealProductionWindow/BtnShare");
			confirm();
			Assert.True(waitUntil(() => account("U100").LineTimeline.Count == 1));
			Assert.Equal(((byte)E_LineTimeLineType.ITEM_SEAL_OFF, "Unsealed a grade S item: " + InventoryManager.Instance.ItemList.Find(i => i.item_id == 106005).mItem.Name), account("U100").LineTimeline[0]);
		}

		[Fact]
		public void LoggingOutFromTheLineScreenGoesBackToTheTitleForGood()
		{
			// A guest of the LINE login: its LINE screen offers the LINE login, which logs the guest out.
			toTitle();
			seedCharacter(NonCreateSingleton<LoginManager>.Instance.UUID, "Gus", 1, 1).Tutorial = (int)E_TutorialType.Skip;
			guestLogin();
			enterTown();
			openLineFriends("Guest");
			Assert.Equal("Log in with LINE to see your LINE friends.", label(Line + "/LineFriendListWindow/Guest/labelLineInvite"));

			click(Line + "/LineFriendListWindow/Guest/btnLine");
			Assert.Equal("Log out to log in with LINE?", label(MessageBoxPath + "/LabelDesc"));
			confirm();
			toLoginButton();
			Assert.Empty(server.State.Users);

			// The next start does not log in by itself.
			restart();
			Assert.Equal(NetworkManager.E_ServerState.None, NetworkManager.Instance.mLoginState);
			Assert.Equal(LoginManager.E_LoginState.None, NonCreateSingleton<LoginManager>.Instance.LoginState);
		}

		[Fact]
		public void WithoutTheSettingTheLineLoginIsCancelled()
		{
			toTitle();
			click(TitleWindowPath + "/BtnLineLogin");
			acceptTerms();

			// No LINE account on the device: the login screen closes unfinished and the button shows again.
			Assert.True(waitUntil(() => active(TitleWindowPath + "/BtnLineLogin")));
			Assert.Equal(NetworkManager.E_ServerState.None, NetworkManager.Instance.mLoginState);
			Assert.Empty(server.State.Users);
			Assert.Equal(0, PlayerPrefs.GetInt("AUTO_LOGIN", 1));
		}

		[Fact]
		public void AnInvitationIsRefusedPastTheDaysCountAndWhileLocked()
		{
			server.State.DailyLineInvites = 1;
			lineToTown();
			openLineFriends();
			click(Line + "/LineFriendTabWindow/Tab/Invite");
			Assert.True(waitUntil(() => active(InviteCell + "1")));
			click(InviteCell + "0/BtnInvite");
			confirm();
			Assert.True(waitUntil(() => label(Line + "/LineFriendInviteWindow/Line/LabelDescription") == "Friends invited: 1"));

			// The day's one invitation is used: Dan's is refused on the spot.
			click(InviteCell + "1/BtnInvite");
			Assert.Equal("You have no invitations left today.", label(MessageBoxPath + "/LabelDesc"));
			click(MessageBoxPath + "/BtnOK");

			// Opened again, the server's locks keep Cleo's invitation shut for the day.
			click("UI Root/Community UI/BtnClose");
			openLineFriends();
			click(Line + "/LineFriendTabWindow/Tab/Invite");
			Assert.True(waitUntil(() => active(InviteCell + "1")));
			Assert.False(GameObject.Find(InviteCell + "0/BtnInvite").GetComponent<UIButtonHelper>().isEnabled);
			Assert.Equal("Invited", label(InviteCell + "0/BtnInvite/Label"));
			Assert.True(GameObject.Find(InviteCell + "1/BtnInvite").GetComponent<UIButtonHelper>().isEnabled);
			Assert.Equal(new[] { "U300" }, account("U100").LineInviteLocks.Keys);
		}
	}
}
