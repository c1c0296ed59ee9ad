using System;
using System.Linq;
using GameServer;
using Script.GameSystem.Manager;
using Script.UI.Character;
using Script.UI.Title;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The start and character jobs through the game's code: the player's first scene, the title, a
	/// login and the character screen, against the game server stand-in on a free loopback port
	/// (the servers' host names point at 127.0.0.1 through the hosts file).
	/// </summary>
	public class LoginTests : GameTest
	{
		[Fact]
		public void TypedIdLoginReachesTheCharacterList()
		{
			seedCharacter("typist", "Aldo", 1, 1);

			toTitle();
			click(TitleWindowPath + "/BtnLineLogin");
			acceptTerms();
			// InputLoginProcess asks for the ID in an input box; its OK logs in with it.
			type(MessageBoxPath + "/Input", "Typist");
			click(MessageBoxPath + "/BtnYes");
			toCharacterScene();

			Assert.Equal("typist", NonCreateSingleton<LoginManager>.Instance.LoginID);
			Assert.True(CharacterSelectUIManager.IsCreated);
			Assert.Equal("Aldo", label(SelectWindowPath + "/CharData/Slot0/SimpleInfo/LabelName"));

			// Touching the character already shown changes nothing and leaves no loading overlay.
			click(SelectWindowPath + "/CharData/Slot0");
			Engine.Step(5);
			Assert.False(GlobalLoadingPig.IsShow);
		}

		[Fact]
		public void EachReplyRunsTheCallbackOfItsOwnRequest()
		{
			seedCharacter("pairer", "Pia", 1, 1);
			loginAs("pairer");
			int replies = 0, atCallback = 0;
			Protocol.OnSFSEvent count = (ok, obj, code) => replies++;
			Protocol.USER_INFO.AddEvent(count);
			try
			{
				// The first request has no callback, so its reply runs none; the second's runs on its own reply.
				Protocol.USER_INFO.Send();
				Protocol.USER_INFO.Send((ok, obj, code) => atCallback = replies);
				Assert.True(waitUntil(() => replies == 2));
			}
			finally { Protocol.USER_INFO.RemoveEvent(count); }
			Assert.Equal(2, atCallback);
		}

		[Fact]
		public void GuestLoginUsesTheDevice()
		{
			toTitle();
			click(TitleWindowPath + "/BtnLineGuestLogin");
			// The guest button first offers an account login (No), then asks again (Yes).
			click(MessageBoxPath + "/BtnNo");
			click(MessageBoxPath + "/BtnYes");
			acceptTerms();
			toCharacterScene();

			string device = NonCreateSingleton<LoginManager>.Instance.UUID;
			Assert.Equal(device, NonCreateSingleton<LoginManager>.Instance.LoginID);
			Assert.Equal(1, PlayerPrefs.GetInt("GUEST_AUTO_LOGIN", 0));
			Assert.True(server.State.Accounts.ContainsKey(device));
			// A new account has no character, so the create screen opens at once.
			Assert.True(CharacterCreateUIManager.IsCreated);
		}

		[Fact]
		public void NewCharacterFromClassAndNameJoinsTheList()
		{
			loginAs("maker");
			Assert.True(CharacterCreateUIManager.IsCreated);

			// The name mistakes the screen checks. No name: it says so and sends nothing.
			click(CreateWindowPath + "/ClassList/Mage");
			click(CreateWindowPath + "/BtnCreate");
			Assert.Empty(account("maker").Characters);
			Assert.NotNull(GameObject.Find("UI Root/Notice UI"));

			// A name with a filtered word is refused on the spot.
			type(CreateWindowPath + "/InputName", "GMboss");
			click(CreateWindowPath + "/BtnCreate");
			Assert.NotEmpty(label(MessageBoxPath + "/LabelDesc"));
			click(MessageBoxPath + "/BtnOK");
			Assert.Empty(account("maker").Characters);

			// A name another account has is refused by the server.
			seedCharacter("other", "Taken", 1, 1);
			type(CreateWindowPath + "/InputName", "Taken");
			click(CreateWindowPath + "/BtnCreate");
			click(MessageBoxPath + "/BtnYes");
			Assert.True(waitUntil(() => active(MessageBoxPath + "/BtnOK")));
			Assert.NotEmpty(label(MessageBoxPath + "/LabelDesc"));
			click(MessageBoxPath + "/BtnOK");
			Assert.Empty(account("maker").Characters);

			type(CreateWindowPath + "/InputName", "Merlin");
			click(CreateWindowPath + "/BtnCreate");
			click(MessageBoxPath + "/BtnYes");
			waitUntil(() => !CharacterCreateUIManager.IsCreated);

			ServerCharacter made = Assert.Single(account("maker").Characters);
			Assert.Equal("Merlin", made.Name);
			Assert.Equal(3, made.Job);
			Assert.Equal("Merlin", label(SelectWindowPath + "/CharData/Slot0/SimpleInfo/LabelName"));
		}

		[Fact]
		public void BuyingASlotOpensTheCreateScreen()
		{
			seedCharacter("buyer", "First", 1, 1);
			seedCharacter("buyer", "Second", 2, 2);
			lock (server.State.Sync)
			{
				account("buyer").Dia = 150;
			}
			loginAs("buyer");

			// Both open slots hold a character: creating asks to buy one more for diamonds.
			click(SelectWindowPath + "/BtnCreate");
			click(MessageBoxPath + "/BtnYes");
			Assert.True(waitUntil(() => CharacterCreateUIManager.IsCreated));

			Assert.Equal(3, account("buyer").CharacterSlot);
			Assert.Equal(50, account("buyer").Dia);
			Assert.Equal(3, SaveDataManager.Instance.SaveData.CharacterSlot);
			Assert.Equal(50, SaveDataManager.Instance.SaveData.Dia);
		}

		[Fact]
		public void DeleteRemovesTheCharacter()
		{
			seedCharacter("remover", "Oldie", 2, 1);
			loginAs("remover");
			Assert.Equal("Oldie", label(SelectWindowPath + "/CharData/Slot0/SimpleInfo/LabelName"));

			click(SelectWindowPath + "/BtnDelete");
			// The name must be typed to confirm.
			type(MessageBoxPath + "/Input", "Oldie");
			click(MessageBoxPath + "/BtnYes");
			waitUntil(() => account("remover").Characters.Count == 0);

			Assert.Empty(account("remover").Characters);
		}
	}
}
