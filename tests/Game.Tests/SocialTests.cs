/*
 * Tests of the social features (friends, profiles, mail and the LINE screens) that drive the
 * game's own screens through the GameTest helpers (click, type, label, active, waitUntil) while a
 * second client, OtherPlayer, logs in as the other person and sends raw server commands. Most
 * tests seed characters on the server, log one into the town, act on the screens and then check
 * both the client's labels and the server's objects. Changes to server state made outside the
 * server thread are done under server.State.Sync. Screen changes that follow a server reply are
 * polled with waitUntil rather than checked once, since the reply arrives later.
 */
using GameServer;
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Character;
using Script.UI.Common;
using Script.UI.Town;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The social jobs (friends, profiles, mail, LINE) through the game's code, from the program's start.</summary>
	public class SocialTests : GameTest
	{
		const string Town = "UI Root/Town UI/TownWindow";
		const string Tabs = "UI Root/Friend UI/FriendTabWindow";
		const string Manage = "UI Root/Friend UI/FriendManageWindow";
		/// <summary>
		/// The first cell of the friend list. Tests read its being inactive as the list showing no
		/// rows, and read its name label to tell whose row it is.
		/// </summary>
		const string Row0 = Manage + "/ListPanel/WrapContent/Cell0";

		/// <summary>Opens the friends screen from the town's quick button.</summary>
		void openFriends()
		{
			click(Town + "/Quick/btnCommunity");
			// Waiting for the manage window keeps the next click from landing on a screen that is
			// not built yet.
			Assert.True(waitUntil(() => active(Manage)));
		}

		void confirm()
		{
			// The message box opens only after the click that asks for it, sometimes after a
			// server reply, so its Yes button is polled before being pressed.
			Assert.True(waitUntil(() => active(MessageBoxPath + "/BtnYes")));
			click(MessageBoxPath + "/BtnYes");
		}

		[Fact]
		public void TwoPlayersBecomeFriendsSendFriendPointsAndPart()
		{
			ServerCharacter bea = seedCharacter("bea", "Bea", 2, 2);
			ServerCharacter aldo = toTown("aldo", "Aldo");
			openFriends();
			// A fresh town character starts with an empty friend list.
			Assert.False(active(Row0));

			// Bea is among the suggestions; Aldo asks her.
			click(Tabs + "/ToggleRecommand");
			Assert.True(waitUntil(() => active(Row0) && label(Row0 + "/Grid/LabelCharName") == "Bea"));
			click(Row0 + "/Apply/BtnApply");
			confirm();
			// Once the request is sent, the suggestion row goes away; this is the only sign on the
			// screen that the request left.
			Assert.True(waitUntil(() => !active(Row0)));

			// On her account Bea finds the request and accepts it.
			using (var other = new OtherPlayer(server, bea))
			{
				// OtherPlayer's constructor has already logged Bea in and joined the game map, so
				// this list is hers. Each entry holds the requester's name under key "3" and the
				// request id under key "0".
				ISFSArray requests = other.Request(Handlers.FRIEND_REQUEST_LIST).GetSFSArray("1");
				Assert.Equal("Aldo", requests.GetSFSObject(0).GetUtfString("3"));
				SFSObject accept = SFSObject.NewInstance();
				// The request id goes back under key "1". The byte 1 under key "2" is the answer
				// this test uses to accept.
				accept.PutInt("1", requests.GetSFSObject(0).GetInt("0"));
				accept.PutByte("2", 1);
				Assert.Equal(Handlers.SUCCESS, other.Request(Handlers.FRIEND_REQUEST_PROC, accept).GetByte("0"));

				// Opened again, Aldo's list holds Bea, online.
				click("UI Root/Community UI/BtnClose");
				// The list is filled when the screen opens, so it is closed and reopened to pick
				// up the friendship made from Bea's side.
				openFriends();
				Assert.True(waitUntil(() => active(Row0) && label(Row0 + "/Grid/LabelCharName") == "Bea"));
				// The delete button shows only on rows that are friends, which tells this row
				// apart from a suggestion or a request.
				Assert.True(active(Row0 + "/Friend/BtnDelete"));

				// Friend points go to Bea's gift box.
				click(Row0 + "/Friend/BtnSend");
				confirm();
				// Friend points land in the gift list of Bea's account, not of her character, as
				// one gift of type GIFT_FP.
				Assert.True(waitUntil(() => account("bea").Gifts.Count == 1));
				Assert.Equal(Handlers.GIFT_FP, account("bea").Gifts[0].GiftType);
				// After sending, the send button is swapped for its disabled twin.
				Assert.True(waitUntil(() => active(Row0 + "/Friend/BtnSendDisable")));

				// Aldo parts from Bea.
				click(Row0 + "/Friend/BtnDelete");
				confirm();
				Assert.True(waitUntil(() => !active(Row0)));
				// Parting clears both sides on the server, not only Aldo's list.
				Assert.Empty(bea.Friends);
				Assert.Empty(aldo.Friends);
			}
		}
	
		[Fact]
		public void ASearchForNobodyOrARequestToAFriendGetsTheGamesMessage()
		{
			ServerCharacter bea = seedCharacter("bea", "Bea", 2, 2);
			ServerCharacter aldo = toTown("aldo", "Aldo");
			// The lock keeps these edits from racing the server thread. Both lists are filled so
			// the friendship holds from either side.
			lock (server.State.Sync)
			{
				aldo.Friends.Add(bea);
				bea.Friends.Add(aldo);
			}
			openFriends();
			click(Tabs + "/ToggleSearch");

			type(Manage + "/Search/InputText", "Nobody");
			click(Manage + "/Search/BtnSearch");
			Assert.True(waitUntil(() => active(MessageBoxPath + "/BtnOK")));
			// A search that finds no one answers with a message box rather than an empty list.
			Assert.Equal("That character does not exist.", label(MessageBoxPath + "/LabelDesc"));
			click(MessageBoxPath + "/BtnOK");

			type(Manage + "/Search/InputText", "Bea");
			click(Manage + "/Search/BtnSearch");
			Assert.True(waitUntil(() => active(Row0 + "/Apply/BtnApply")));
			click(Row0 + "/Apply/BtnApply");
			confirm();
			Assert.True(waitUntil(() => active(MessageBoxPath + "/BtnOK")));
			Assert.Equal("You are already friends.", label(MessageBoxPath + "/LabelDesc"));
			// The refused request is not stored: the server's request list stays empty.
			Assert.Empty(server.State.FriendRequests);
		}

		[Fact]
		public void ARequestRefusedOnTheScreenMakesNoFriends()
		{
			ServerCharacter bea = seedCharacter("bea", "Bea", 2, 2);
			ServerCharacter aldo = toTown("aldo", "Aldo");
			using (var other = new OtherPlayer(server, bea))
			{
				SFSObject ask = SFSObject.NewInstance();
				// The request names its target by character name under key "3".
				ask.PutUtfString("3", "Aldo");
				Assert.Equal(Handlers.SUCCESS, other.Request(Handlers.FRIEND_REQUEST, ask).GetByte("0"));
				// Asking twice waits for the first answer.
				Assert.Equal(Handlers.ALREADY_EXISTS, other.Request(Handlers.FRIEND_REQUEST, ask).GetByte("0"));
			}
			// Leaving the using block disconnects Bea, but her request stays on the server, so
			// Aldo can still refuse it.
			openFriends();
			click(Tabs + "/ToggleRequest");
			Assert.True(waitUntil(() => active(Row0 + "/Request/BtnRefuse") && label(Row0 + "/Grid/LabelCharName") == "Bea"));
			click(Row0 + "/Request/BtnRefuse");
			confirm();
			Assert.True(waitUntil(() => !active(Row0)));
			// Refusing removes the request and adds no friend on either side.
			Assert.Empty(server.State.FriendRequests);
			Assert.Empty(aldo.Friends);
		}
	
		[Fact]
		public void AFriendsProfileShowsHerEquipmentAndStatus()
		{
			ServerCharacter bea = seedCharacter("bea", "Bea", 2, 2);
			ServerCharacter aldo = toTown("aldo", "Aldo");
			lock (server.State.Sync)
			{
				// The level is set before the profile is opened, so the header reads Lv.7.
				bea.Level = 7;
				aldo.Friends.Add(bea);
				bea.Friends.Add(aldo);
			}
			openFriends();
			Assert.True(waitUntil(() => active(Row0 + "/BtnView")));
			click(Row0 + "/BtnView");

			const string Info = "UI Root/CharacterInformation UI/CharacterInformationWindow";
			Assert.True(waitUntil(() => active(Info)));
			Assert.Equal("[fe8713]Lv.7 Warrior[-] Bea", label(Info + "/LabelBasicCharInfo"));
			var weapon = GameObject.Find(Info + "/slotBag/WEAPON").GetComponent<UIItemSlot>();
			// The profile's weapon slot shows the same item id the server holds in entry 2 of
			// StartingWeapon.
			Assert.Equal(server.State.StartingWeapon[2], weapon.ItemInfo.item_id);
			// Only the leading markup is checked, which shows the status label was filled with
			// formatted text.
			Assert.StartsWith("[c]", label(Info + "/SimpleStatus/LabelStr"));
		}
	
		const string Mail = "UI Root/MailBox UI";
		const string Gift0 = Mail + "/GiftListWindow/List/WrapContent/Cell0";
		const string Letter0 = Mail + "/LetterListWindow/List/WrapContent/Cell0";
		const string ReadWrite = Mail + "/ReadWriteWindow";

		/// <summary>Bea writes to Aldo from her own account.</summary>
		static void write(OtherPlayer from, ServerCharacter to, string text)
		{
			// A letter names its receiver by user id under "1" and character id under "2", with
			// the text under "3". The SUCCESS check is made here, so callers need not repeat it.
			SFSObject letter = SFSObject.NewInstance();
			letter.PutInt("1", to.UserId);
			letter.PutInt("2", to.Id);
			letter.PutUtfString("3", text);
			Assert.Equal(Handlers.SUCCESS, from.Request(Handlers.LETTER_SEND, letter).GetByte("0"));
		}

		[Fact]
		public void AGiftIsClaimedAndLettersGoBothWays()
		{
			ServerCharacter bea = seedCharacter("bea", "Bea", 2, 2);
			ServerCharacter aldo = toTown("aldo", "Aldo", setup: c =>
				account("aldo").Gifts.Add(new MailGift { Seq = server.State.NextMailSeq(), Contents = "A welcome gift", GiftType = (byte)Script.Data.Enum.E_GiftType.GOLD, Gift = 500 }));
			using (var other = new OtherPlayer(server, bea))
			{
				write(other, aldo, "Hello Aldo");

				// The gift tab lists the gift; claiming it gives its gold.
				click("UI Root/Town UI/TownWindow/BtnMail");
				Assert.True(waitUntil(() => active(Gift0) && label(Gift0 + "/LabelDescription") == "A welcome gift"));
				click(Gift0 + "/BtnReceive");
				Assert.True(waitUntil(() => !active(Gift0)));
				Assert.Equal(500, aldo.Gold);
				// Claiming 500 gold shows up both on the server character and in the client's
				// saved player data.
				Assert.Equal(500, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold);

				// Bea's letter is in the letter tab; Aldo reads it and answers.
				click(Mail + "/Tab/TabLetter");
				Assert.True(waitUntil(() => active(Letter0) && label(Letter0 + "/LabelCharName") == "Bea"));
				Assert.True(active(Letter0 + "/IconNew"));
				click(Letter0 + "/BtnRead");
				Assert.True(waitUntil(() => active(ReadWrite) && label(ReadWrite + "/LabelContent") == "Hello Aldo"));
				// The new-mail icon goes away only after the read, so its state is polled rather
				// than checked once.
				Assert.True(waitUntil(() => !active(Letter0 + "/IconNew")));
				click(ReadWrite + "/BtnReply");
				type(ReadWrite + "/InputContent", "Hello Bea");
				click(ReadWrite + "/BtnSend");
				ISFSArray letters = null;
				// Bea's letter list is polled until Aldo's reply arrives. Entries carry the sender
				// name under "4" and the text under "5".
				Assert.True(waitUntil(() => (letters = listLetters(other)).Count == 1));
				Assert.Equal("Aldo", letters.GetSFSObject(0).GetUtfString("4"));
				Assert.Equal("Hello Bea", letters.GetSFSObject(0).GetUtfString("5"));

				// Read, the letter without a gift can be deleted.
				click(Letter0 + "/BtnDelete");
				Assert.True(waitUntil(() => !active(Letter0)));
				// Deleting empties the server's letter list for Aldo.
				Assert.Empty(aldo.Letters);
			}
		}

		[Fact]
		public void ANewCharactersLetterFromTheGameIsReadItsGiftTakenAndItIsDeleted()
		{
			loginAs("newbie");
			click(CreateWindowPath + "/ClassList/Knight");
			type(CreateWindowPath + "/InputName", "Aldo");
			click(CreateWindowPath + "/BtnCreate");
			click(MessageBoxPath + "/BtnYes");
			// A login with no character opens the create screen. The wait needs both the server to
			// hold the new character and the create screen to close.
			Assert.True(waitUntil(() => account("newbie").Characters.Count == 1 && !CharacterCreateUIManager.IsCreated));
			ServerCharacter aldo = account("newbie").Characters[0];
			lock (server.State.Sync)
			{
				// The tutorial state is set on the server before start is pressed, so the
				// character enters the town with it marked skipped.
				aldo.Tutorial = (int)E_TutorialType.Skip;
			}
			click(SelectWindowPath + "/BtnStart");
			// Town is ready only when its scene has loaded, the loading screen is gone and the
			// town UI exists.
			Assert.True(waitUntil(() => LoadingManager.loadedLevelName == "Town" && !LoadingManager.IsVisible && TownUIManager.IsCreated));

			// The game's letter waits in the letter tab, unread; read, it has no answer.
			click("UI Root/Town UI/TownWindow/BtnMail");
			click(Mail + "/Tab/TabLetter");
			Assert.True(waitUntil(() => active(Letter0) && label(Letter0 + "/LabelCharName") == "GM"));
			Assert.True(active(Letter0 + "/IconNew"));
			click(Letter0 + "/BtnRead");
			// The server's own letter comes from "GM" with the text Handlers.GAME_LETTER and
			// offers no reply.
			Assert.True(waitUntil(() => active(ReadWrite) && label(ReadWrite + "/LabelContent") == Handlers.GAME_LETTER));
			Assert.False(active(ReadWrite + "/BtnReply"));
			click(ReadWrite + "/BtnClose");

			// Its treasure box goes to the bag; then the letter is deleted.
			click(Letter0 + "/BtnReceive");
			// The treasure box shows up in the bag as item 900028. The wait also needs the delete
			// button to be active.
			Assert.True(waitUntil(() => InventoryManager.Instance.GetItem(ItemPos.INVEN, 900028) != null && active(Letter0 + "/BtnDelete")));
			click(Letter0 + "/BtnDelete");
			Assert.True(waitUntil(() => !active(Letter0)));
			Assert.Empty(aldo.Letters);
		}

		static ISFSArray listLetters(OtherPlayer player)
		{
			SFSObject page = SFSObject.NewInstance();
			// The page number goes under key "1" as a short. The reply's array under "1" holds the
			// letters of that page.
			page.PutShort("1", 1);
			return player.Request(Handlers.LETTER_LIST, page).GetSFSArray("1");
		}

		[Fact]
		public void AnAnswerToAGoneCharacterAndAnEmptyGiftBoxGetTheGamesMessages()
		{
			ServerCharacter bea = seedCharacter("bea", "Bea", 2, 2);
			ServerCharacter aldo = toTown("aldo", "Aldo");
			using (var other = new OtherPlayer(server, bea))
			{
				// Bea writes while connected, then disconnects. Her character is then removed from
				// her account, so the letter's sender no longer exists.
				write(other, aldo, "Farewell");
			}
			lock (server.State.Sync)
			{
				account("bea").Characters.Remove(bea);
			}
			click("UI Root/Town UI/TownWindow/BtnMail");
			click(Mail + "/GiftListWindow/BtnReceiveAll");
			Assert.True(waitUntil(() => active("UI Root/TouchNotice UI/DescriptionNotice")));
			// Receive-all with no gifts answers with a touch notice, not a message box.
			Assert.Equal("There is nothing here.", label("UI Root/TouchNotice UI/DescriptionNotice/LabelDescription"));

			click(Mail + "/Tab/TabLetter");
			Assert.True(waitUntil(() => active(Letter0 + "/BtnRead")));
			click(Letter0 + "/BtnRead");
			click(ReadWrite + "/BtnReply");
			type(ReadWrite + "/InputContent", "Are you there?");
			click(ReadWrite + "/BtnSend");
			Assert.True(waitUntil(() => active(MessageBoxPath + "/BtnOK")));
			// A reply to the removed character fails with the game's general failure text.
			Assert.Equal("[c][FF0000]The request failed.[-]", label(MessageBoxPath + "/LabelDesc"));
		}
	
		[Fact]
		public void TheLineTabShowsNoLineFriendsWithoutALineAccount()
		{
			toTown("aldo", "Aldo");
			openFriends();
			click("UI Root/Community UI/Tab/TabLineFriend");
			const string Line = "UI Root/LineFriend UI";
			Assert.True(waitUntil(() => active(Line + "/LineFriendListWindow/Line")));
			// The LINE tab replaces the friends manage window instead of opening over it.
			Assert.False(active(Manage));

			// The typed-ID login has no LINE account: nothing is asked of LINE or the server, the lists stay empty.
			Assert.Equal("LINE friends 0", label(Line + "/LineFriendListWindow/Line/LabelDescription"));
			Assert.False(active(Line + "/LineFriendListWindow/Line/List/WrapContent/Cell0"));
			click(Line + "/LineFriendTabWindow/Tab/Rank");
			Assert.True(active(Line + "/LineFriendRankingWindow/Line"));
			Assert.False(active(Line + "/LineFriendListWindow"));
			Assert.False(active(Line + "/LineFriendRankingWindow/Line/List/WrapContent/Cell0"));

			// The invitation tab shows the rewards of the basis table.
			click(Line + "/LineFriendTabWindow/Tab/Invite");
			Assert.True(active(Line + "/LineFriendInviteWindow/Line"));
			// The buddy point display is hidden on the invitation tab.
			Assert.False(active(Line + "/LineFriendTabWindow/BuddyPoint"));
			Assert.Equal("Invite 5 friends", label(Line + "/LineFriendInviteWindow/Line/Rewards/Reward01/LabelCondition"));
			Assert.Equal("10", label(Line + "/LineFriendInviteWindow/Line/Rewards/Reward01/LabelValue"));
			Assert.Equal("Invite 40 friends", label(Line + "/LineFriendInviteWindow/Line/Rewards/Reward04/LabelCondition"));
		}
	
		[Fact]
		public void SharingAnUnsealedItemAsksFirstAndSendsNothingWithoutALineAccount()
		{
			ServerItem blade = null;
			// A sealed S-grade blade: sharing is offered for S-grade items.
			toTown("aldo", "Aldo", setup: c => blade = giveSealedBlade(c));
			unseal(blade);
			const string Unseal = "UI Root/UnSealProduction UI/UnSealProductionWindow";

			click(Unseal + "/BtnShare");
			Assert.True(waitUntil(() => active(MessageBoxPath + "/BtnYes")));
			Assert.Equal("Share this on your LINE timeline?", label(MessageBoxPath + "/LabelDesc"));
			click(MessageBoxPath + "/BtnYes");
			// Not signed in to LINE, the game posts nothing and the button stays.
			Assert.Empty(Protocol.LINE_TIME_LINE_SEND.SendSFSObjectQueue);
			Assert.True(GameObject.Find(Unseal + "/BtnShare").GetComponent<UIButtonHelper>().isEnabled);
		}
	
		[Fact]
		public void AnotherPlayersProfileOpensFromHisCharacterInTheTown()
		{
			// Bea is in the town already, a few steps from where newcomers arrive.
			ServerCharacter bea = seedCharacter("bea", "Bea", 2, 2);
			using (var other = new OtherPlayer(server, bea))
			{
				// The town room join answers 1 under key "0" on success.
				Assert.Equal(1, other.Request(Handlers.REQUEST_JOIN_TOWN_ROOM).GetByte("0"));
				SFSObject move = SFSObject.NewInstance();
				move.PutInt("1", bea.Id);
				move.PutShortArray("2", new short[] { 1000, 0, 1000, 2000, 0, 2000 });
				move.PutByte("3", 0);
				// Send does not wait for a reply, so the move goes out and the test goes on to
				// Aldo's login.
				other.Send(Handlers.REQUEST_TOWN_ROOM_MOVE_USER, move);

				toTown("aldo", "Aldo");
				FriendData shown = null;
				// The null check keeps the poll false, rather than throwing, until the town has
				// built Bea's character.
				Assert.True(waitUntil(() => (shown = MultiTownManager.Instance.GetMultiCharacterData(bea.Id)?.FriendData) != null));

				// A touch on her character opens the menu on her; its info button her profile.
				Transform t = shown.transform;
				string path = t.name;
				// The touch command needs the object's full path from the root. The loop puts each
				// parent's name in front, so an object X under P under R gives "R/P/X".
				for (t = t.parent; t != null; t = t.parent) path = t.name + "/" + path;
				Player.Program.Run("touch \"" + path + "\"");
				const string Menu = "UI Root/Town UI/CharacterMenuWindow/Widget/OtherPlayer";
				Assert.True(waitUntil(() => active(Menu) && label(Menu + "/LabelCharName") == "Bea"));
				click(Menu + "/Buttons/BtnCharacterInfo");
				const string Info = "UI Root/CharacterInformation UI/CharacterInformationWindow";
				Assert.True(waitUntil(() => active(Info)));
				// The seeded level is never changed here, so the profile reads Lv.1.
				Assert.Equal("[fe8713]Lv.1 Warrior[-] Bea", label(Info + "/LabelBasicCharInfo"));
			}
		}
	}
}
