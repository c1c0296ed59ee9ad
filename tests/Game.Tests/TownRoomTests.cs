using GameServer;
using Multi.Object;
using Script.GameSystem.Manager;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	/// <summary>The steps of a test with two people in the town: the other one, how this game shows it, a touch on a character.</summary>
	public abstract class TownRoomTest : GameTest
	{
		protected const string ChatPath = "UI Root/Chat UI";
		protected const string MenuPath = "UI Root/Town UI/CharacterMenuWindow/Widget";
		/// <summary>The other player's character in this town (there is one other here).</summary>
		protected const string OtherPlayerPath = "Multi Player(Clone)";

		/// <summary>The second person, with a character of its own, in the town's room.</summary>
		internal OtherPlayer otherInTown(string name, out ServerCharacter character)
		{
			character = seedCharacter(name.ToLowerInvariant(), name, 2, 2);
			var other = new OtherPlayer(server, character);
			Assert.Equal(1, other.Request(Handlers.REQUEST_JOIN_TOWN_ROOM).GetByte("0"));
			return other;
		}

		/// <summary>The other player as this game shows it: its data and its character in the town.</summary>
		protected static MultiCharacter shown(ServerCharacter character)
		{
			MultiCharacter shown = MultiTownManager.Instance.GetMultiCharacterData(character.Id);
			return shown != null && shown.FriendData != null ? shown : null;
		}

		/// <summary>The other one steps a little away from where this one stands, and its model here is made.</summary>
		internal void standAway(OtherPlayer other, ServerCharacter character)
		{
			SFSObject move = SFSObject.NewInstance();
			move.PutInt("1", character.Id);
			move.PutShortArray("2", new short[] { 2000, 0, 2000 });
			move.PutByte("3", 0);
			other.Send(Handlers.REQUEST_TOWN_ROOM_MOVE_USER, move);
			Assert.True(waitUntil(() => shown(character) != null && shown(character).FriendData.transform.position.x > 1.9f
				&& shown(character).FriendData.GetComponentInChildren<Animation>() != null));
		}

		/// <summary>The chat opened the way the town offers, the whisper on the other's card, its name cleared.</summary>
		internal void openChat(OtherPlayer other, ServerCharacter character)
		{
			standAway(other, character);
			touch(OtherPlayerPath);
			click(MenuPath + "/OtherPlayer/Buttons/BtnWhisper");
			Assert.True(Script.UI.Chat.ChatUIManager.IsVisible);
			type(ChatPath + "/ChatInputWindow/InputCharName", string.Empty);
		}

		/// <summary>Whether a move message's last step is at the place (its steps are x, y, z in thousandths).</summary>
		protected static bool reachedBy(ISFSObject move, Vector3 place)
		{
			short[] steps = move.GetShortArray("2");
			int last = steps.Length - 3;
			return Vector3.Distance(new Vector3(steps[last], steps[last + 1], steps[last + 2]) / 1000f, place) < 0.01f;
		}

		/// <summary>A touch on a 3D object where the main camera sees it, as the player's command does (frames run after it).</summary>
		protected static void touch(string path)
		{
			Assert.NotNull(GameObject.Find(path));
			Player.Program.Run("touch " + path);
		}
	}

	/// <summary>Entering the town and seeing the other players there, and acting on one.</summary>
	public class TownRoomTests : TownRoomTest
	{
		[Fact]
		public void TwoPlayersInTheTownSeeEachOtherArriveMoveAndLeave()
		{
			ServerCharacter tess = toTown("towner", "Tess");
			Assert.True(waitUntil(() => MultiTownManager.Instance.IsConnected));

			using (OtherPlayer bob = otherInTown("Bob", out ServerCharacter bobs))
			{
				// Bob arrives: this town shows his character with his name.
				Assert.True(waitUntil(() => shown(bobs) != null));
				Assert.Equal("Bob", shown(bobs).FriendData.CharacterName);

				// Bob shows an emoticon and walks, before his model here is made; his character here
				// walks to where he went, and nothing goes wrong.
				SFSObject emoticon = SFSObject.NewInstance();
				emoticon.PutInt("1", bobs.Id);
				emoticon.PutByte("2", (byte)ClientRoomMessage.CLIENT2CLIENT_CHARACTER_EMOTICON_INFO);
				emoticon.PutInt("3", (int)MultiTownManager.E_Emoticon.Thankyou);
				bob.Send(Handlers.REQUEST_TOWN_ROOM_ALLSEND, emoticon);
				SFSObject move = SFSObject.NewInstance();
				move.PutInt("1", bobs.Id);
				move.PutShortArray("2", new short[] { 1000, 0, 1000, 2000, 0, 2000 });
				move.PutByte("3", 0);
				bob.Send(Handlers.REQUEST_TOWN_ROOM_MOVE_USER, move);
				Transform bobHere = shown(bobs).FriendData.transform;
				Assert.DoesNotContain("[Exception]", logOf(() => Assert.True(waitUntil(() => Vector3.Distance(bobHere.position, new Vector3(2f, 0f, 2f)) < 0.1f))));

				// Tess walks with the stick; Bob is told where she goes.
				Vector3 start = CharacterManager.Instance.PlayerTransform.position;
				Player.Input.Drag("UI Root/Control UI/ControlWindow/Widget/Joystick", new Vector2(0f, 100f), () => Engine.Step(30));
				Engine.Step(2);
				Assert.True(Vector3.Distance(start, CharacterManager.Instance.PlayerTransform.position) > 1f);
				Vector3 end = CharacterManager.Instance.PlayerTransform.position;
				Assert.True(waitUntil(() => bob.Take(Handlers.REQUEST_TOWN_ROOM_MOVE_USER, m => m.GetInt("1") == tess.Id && reachedBy(m, end)) != null));

				// Bob takes his weapon off; his character here is made again without it.
				SFSObject takeOff = SFSObject.NewInstance();
				takeOff.PutByte("1", 4);
				takeOff.PutByte("2", 0);
				takeOff.PutLong("3", bobs.Items.Find(i => i.Pos == 4).ItemNo);
				takeOff.PutShort("4", 1);
				Assert.Equal(1, bob.Request(Handlers.ITEM_MOVE, takeOff).GetByte("0"));
				Assert.True(waitUntil(() => shown(bobs).CharBattleInfo.char_items.Count == 0));

				// Tess goes back to the character screen (settings, change character): she leaves the
				// town and Bob is told; his character goes from hers.
				click("UI Root/Town UI/TownWindow/BtnSetting");
				click("UI Root/Setting UI/AccountWindow/BtnCharacterChange");
				click(MessageBoxPath + "/BtnYes");
				Assert.True(waitUntil(() => bob.Take(Handlers.REQUEST_OUT_TOWN_ROOM) is ISFSObject left && left.GetInt("1") == tess.Id));
				Assert.Null(MultiTownManager.Instance.GetMultiCharacterData(bobs.Id));

				// Nothing of the town is left behind the character screen: her character, the town
				// screen, or a control or chat that a touch still reaches.
				Assert.True(waitUntil(() => LoadingManager.loadedLevelName == "Char_Create" && !LoadingManager.IsVisible && active(SelectWindowPath + "/BtnStart")));
				Assert.Null(GameObject.Find("Player(Clone)"));
				Assert.False(Script.UI.Town.TownUIManager.IsCreated);
				Assert.False(UICamera.IsTouchable(GameObject.Find("UI Root/Control UI/ControlWindow/Widget/BtnBattle/BtnA")));
				Assert.False(UICamera.IsTouchable(GameObject.Find(ChatPath + "/ChatInputWindow/InputText")));
			}
		}

		[Fact]
		public void WhenEveryTownIsFullTheGameSaysSoAndShowsNobody()
		{
			lock (server.State.Sync) server.State.TownRoomCapacity = 0;
			toTown("towner", "Tess");
			Assert.True(waitUntil(() => active(MessageBoxPath + "/LabelDesc")));
			Assert.Contains(NGUILocalization.instance.Get(Script.Data.Enum.E_LocalizeKey.A55), label(MessageBoxPath + "/LabelDesc"));
			Assert.False(MultiTownManager.Instance.IsConnected);
		}

		[Fact]
		public void TouchingAnotherPlayerOpensItsMenuToWhisperAddAFriendOrSendAnEmoticon()
		{
			toTown("towner", "Tess");
			Assert.True(waitUntil(() => MultiTownManager.Instance.IsConnected));
			using (OtherPlayer bob = otherInTown("Bob", out ServerCharacter bobs))
			{
				// Bob stands a little away; a touch on him opens his card.
				standAway(bob, bobs);
				touch(OtherPlayerPath);
				Assert.True(active(MenuPath + "/OtherPlayer"));
				Assert.Equal("Bob", label(MenuPath + "/OtherPlayer/LabelCharName"));

				// A friend request goes to Bob.
				click(MenuPath + "/OtherPlayer/Buttons/BtnFriendAdd");
				Assert.False(active(MenuPath));
				lock (server.State.Sync) Assert.Contains(server.State.FriendRequests, r => r.To == bobs);

				// The whisper opens the chat with his name to write to.
				touch(OtherPlayerPath);
				click(MenuPath + "/OtherPlayer/Buttons/BtnWhisper");
				Assert.True(Script.UI.Chat.ChatUIManager.IsVisible);
				Assert.Equal("Bob", GameObject.Find(ChatPath + "/ChatInputWindow/InputCharName").GetComponent<UIInput>().value);

				// A touch on her own character shows the emoticons; the one chosen reaches Bob.
				touch(CharacterManager.Instance.Player.name);
				Assert.True(active(MenuPath + "/Player"));
				click(MenuPath + "/Player/emoticon/Emoticon03");
				Assert.True(waitUntil(() => bob.Take(Handlers.REQUEST_TOWN_ROOM_ALLSEND, m => m.GetByte("2") == (byte)ClientRoomMessage.CLIENT2CLIENT_CHARACTER_EMOTICON_INFO) is ISFSObject sent && sent.GetInt("3") == (int)MultiTownManager.E_Emoticon.Thankyou));
			}
		}
	}
}
