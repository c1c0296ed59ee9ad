using System.Linq;
using GameServer;
using Sfs2X.Entities.Data;
using Xunit;

namespace Game.Tests
{
	/// <summary>The social jobs (friends, profiles, mail, guild screens, LINE) through the game's code, from the program's start.</summary>
	public class SocialTests : GameTest
	{
		const string Town = "UI Root/Town UI/TownWindow";
		const string Tabs = "UI Root/Friend UI/FriendTabWindow";
		const string Manage = "UI Root/Friend UI/FriendManageWindow";
		const string Row0 = Manage + "/ListPanel/WrapContent/Cell0";

		/// <summary>Opens the friends screen from the town's quick button.</summary>
		void openFriends()
		{
			click(Town + "/Quick/btnCommunity");
			Assert.True(waitUntil(() => active(Manage)));
		}

		void confirm()
		{
			Assert.True(waitUntil(() => active(MessageBoxPath + "/BtnYes")));
			click(MessageBoxPath + "/BtnYes");
		}

		[Fact]
		public void TwoPlayersBecomeFriendsSendFriendPointsAndPart()
		{
			ServerCharacter bea = seedCharacter("bea", "Bea", 2, 2);
			ServerCharacter aldo = toTown("aldo", "Aldo");
			openFriends();
			Assert.False(active(Row0));

			// Bea is among the suggestions; Aldo asks her.
			click(Tabs + "/ToggleRecommand");
			Assert.True(waitUntil(() => active(Row0) && label(Row0 + "/Grid/LabelCharName") == "Bea"));
			click(Row0 + "/Apply/BtnApply");
			confirm();
			Assert.True(waitUntil(() => !active(Row0)));

			// On her account Bea finds the request and accepts it.
			using (var other = new OtherPlayer(server, bea))
			{
				ISFSArray requests = other.Request(Handlers.FRIEND_REQUEST_LIST).GetSFSArray("1");
				Assert.Equal("Aldo", requests.GetSFSObject(0).GetUtfString("3"));
				SFSObject accept = SFSObject.NewInstance();
				accept.PutInt("1", requests.GetSFSObject(0).GetInt("0"));
				accept.PutByte("2", 1);
				Assert.Equal(Handlers.SUCCESS, other.Request(Handlers.FRIEND_REQUEST_PROC, accept).GetByte("0"));

				// Opened again, Aldo's list holds Bea, online.
				click("UI Root/Community UI/BtnClose");
				openFriends();
				Assert.True(waitUntil(() => active(Row0) && label(Row0 + "/Grid/LabelCharName") == "Bea"));
				Assert.True(active(Row0 + "/Friend/BtnDelete"));

				// Friend points go to Bea's gift box.
				click(Row0 + "/Friend/BtnSend");
				confirm();
				Assert.True(waitUntil(() => account("bea").Gifts.Count == 1));
				Assert.Equal(Handlers.GIFT_FP, account("bea").Gifts[0].GiftType);
				Assert.True(waitUntil(() => active(Row0 + "/Friend/BtnSendDisable")));

				// Aldo parts from Bea.
				click(Row0 + "/Friend/BtnDelete");
				confirm();
				Assert.True(waitUntil(() => !active(Row0)));
				Assert.Empty(bea.Friends);
				Assert.Empty(aldo.Friends);
			}
		}
	
		[Fact]
		public void ASearchForNobodyOrARequestToAFriendGetsTheGamesMessage()
		{
			ServerCharacter bea = seedCharacter("bea", "Bea", 2, 2);
			ServerCharacter aldo = toTown("aldo", "Aldo");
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
			Assert.Equal("That character does not exist.", label(MessageBoxPath + "/LabelDesc"));
			click(MessageBoxPath + "/BtnOK");

			type(Manage + "/Search/InputText", "Bea");
			click(Manage + "/Search/BtnSearch");
			Assert.True(waitUntil(() => active(Row0 + "/Apply/BtnApply")));
			click(Row0 + "/Apply/BtnApply");
			confirm();
			Assert.True(waitUntil(() => active(MessageBoxPath + "/BtnOK")));
			Assert.Equal("You are already friends.", label(MessageBoxPath + "/LabelDesc"));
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
				ask.PutUtfString("3", "Aldo");
				Assert.Equal(Handlers.SUCCESS, other.Request(Handlers.FRIEND_REQUEST, ask).GetByte("0"));
				// Asking twice waits for the first answer.
				Assert.Equal(Handlers.ALREADY_EXISTS, other.Request(Handlers.FRIEND_REQUEST, ask).GetByte("0"));
			}
			openFriends();
			click(Tabs + "/ToggleRequest");
			Assert.True(waitUntil(() => active(Row0 + "/Request/BtnRefuse") && label(Row0 + "/Grid/LabelCharName") == "Bea"));
			click(Row0 + "/Request/BtnRefuse");
			confirm();
			Assert.True(waitUntil(() => !active(Row0)));
			Assert.Empty(server.State.FriendRequests);
			Assert.Empty(aldo.Friends);
		}
	}
}
