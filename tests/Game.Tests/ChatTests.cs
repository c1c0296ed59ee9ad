using System.Linq;
using GameServer;
using Script.UI.Chat;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	/// <summary>Chat in the town: world and town lines, whispers, changing the channel or the town.</summary>
	public class ChatTests : TownRoomTest
	{
		const string InputPath = ChatPath + "/ChatInputWindow/InputText";
		const string NamePath = ChatPath + "/ChatInputWindow/InputCharName";
		const string TabsPath = ChatPath + "/ChatTabWindow";

		/// <summary>The lines the chat list shows now (title and message).</summary>
		static string[] chatLines()
		{
			return Object.FindObjectsOfType<ChatContent>().Where(c => c.gameObject.activeInHierarchy && c.ChatData != null)
				.Select(c => c.ChatData.title + c.ChatData.message).ToArray();
		}

		static bool showsLine(string text)
		{
			return chatLines().Any(l => l.Contains(text));
		}

		/// <summary>
		/// Tess in the town with the chat joined, and Bob in her town room and world channel; she opens
		/// the chat the way the town offers, the whisper on Bob's card, and clears the name.
		/// </summary>
		OtherPlayer toTownWithBob(out ServerCharacter tess, out ServerCharacter bobs)
		{
			tess = toTown("towner", "Tess");
			Assert.True(waitUntil(() => MultiTownManager.Instance.IsConnected && ChattingManager.Instance.IsConnected));
			OtherPlayer bob = otherInTown("Bob", out bobs);
			SFSObject channel = SFSObject.NewInstance();
			channel.PutInt("1", 0);
			Assert.Equal(ChattingManager.Instance.channelNo, bob.Request(Handlers.REQUEST_JOIN_CHANNEL_CHAT, channel).GetInt("1"));
			openChat(bob, bobs);
			return bob;
		}

		[Fact]
		public void ALineTypedInTheTownOrTheWorldChatReachesTheOtherPlayer()
		{
			using (OtherPlayer bob = toTownWithBob(out ServerCharacter tess, out ServerCharacter bobs))
			{
				// The town tab: Tess's line goes to Bob, Bob's comes to her list and over his head.
				click(TabsPath + "/ToggleTown");
				type(InputPath, "hello town");
				Assert.True(waitUntil(() => bob.Take(Handlers.REQUEST_TOWN_ROOM_CHAT) is ISFSObject line && line.GetUtfString("3") == "hello town" && line.GetUtfString("2") == "Tess"));
				Assert.True(showsLine("hello town"));
				SFSObject answer = SFSObject.NewInstance();
				answer.PutByte("c", 1);
				answer.PutInt("1", bobs.Id);
				answer.PutUtfString("2", "Bob");
				answer.PutUtfString("3", "hi Tess");
				bob.Send(Handlers.REQUEST_TOWN_ROOM_CHAT, answer);
				Assert.True(waitUntil(() => showsLine("hi Tess")));
				Assert.Equal("[ffffff]hi Tess[-]", shown(bobs).FriendData.transform.FindChild("ChatBox").GetComponentInChildren<tk2dTextMesh>().text);

				// The world tab: the line goes to Bob in the same channel.
				click(TabsPath + "/ToggleChannel");
				type(InputPath, "hello world");
				Assert.True(waitUntil(() => bob.Take(Handlers.REQUEST_CHANNEL_CHAT_MSG) is ISFSObject line && line.GetUtfString("3") == "hello world" && line.GetInt("1") == tess.Id));
			}
		}

		[Fact]
		public void AWhisperReachesThePlayerOfThatNameAndOneToNobodyGetsTheGamesError()
		{
			using (OtherPlayer bob = toTownWithBob(out ServerCharacter tess, out ServerCharacter bobs))
			{
				click(TabsPath + "/ToggleWhisper");
				type(NamePath, "Bob");
				type(InputPath, "psst");
				Assert.True(waitUntil(() => bob.Take(Handlers.RESULT_CHAT_WISPER_MSG) is ISFSObject line && line.GetUtfString("3") == "psst" && line.GetUtfString("2") == "Tess"));

				SFSObject back = SFSObject.NewInstance();
				back.PutUtfString("1", "got it");
				back.PutInt("2", 0);
				back.PutUtfString("3", "Tess");
				bob.Send(Handlers.REQUEST_CHAT_WHISPER_MSG, back);
				Assert.True(waitUntil(() => showsLine("[From.Bob]")));

				type(NamePath, "Nobody");
				type(InputPath, "anyone?");
				Assert.True(waitUntil(() => showsLine(NGUILocalization.instance.Get(Script.Data.Enum.E_LocalizeKey.A50))));
				// The line stays to send again only when nothing went out; this one went out.
				Assert.Equal(string.Empty, GameObject.Find(InputPath).GetComponent<UIInput>().value);
			}
		}

		[Fact]
		public void TheChangeButtonMovesToAnotherChannelOrTownAndRefusesOnesThatAreNotThere()
		{
			using (OtherPlayer bob = toTownWithBob(out ServerCharacter tess, out ServerCharacter bobs))
			{
				// World tab: channel 3, then a channel there is not.
				click(TabsPath + "/ToggleChannel");
				click(TabsPath + "/ChangeButton");
				type(MessageBoxPath + "/Input", "3");
				click(MessageBoxPath + "/BtnYes");
				Assert.True(waitUntil(() => ChattingManager.Instance.channelNo == 3));
				Assert.EndsWith(" 3", label(TabsPath + "/ToggleChannel/Label"));
				click(TabsPath + "/ChangeButton");
				type(MessageBoxPath + "/Input", "99");
				click(MessageBoxPath + "/BtnYes");
				Assert.True(waitUntil(() => showsLine(NGUILocalization.instance.Get(Script.Data.Enum.E_LocalizeKey.A364))));
				Assert.Equal(0, ChattingManager.Instance.channelNo);

				// Town tab: a town there is not changes nothing; another town takes Tess away from Bob.
				click(TabsPath + "/ToggleTown");
				click(TabsPath + "/ChangeButton");
				type(MessageBoxPath + "/Input", "Nope");
				click(MessageBoxPath + "/BtnYes");
				Engine.Step(30);
				Assert.Equal("Ruby", MultiTownManager.Instance.ChannelName);
				click(TabsPath + "/ChangeButton");
				type(MessageBoxPath + "/Input", "Jade");
				click(MessageBoxPath + "/BtnYes");
				Assert.True(waitUntil(() => MultiTownManager.Instance.ChannelName == "Jade" && shown(bobs) == null));
				Assert.StartsWith("Jade", label(TabsPath + "/ToggleTown/Label"));
				Assert.True(waitUntil(() => bob.Take(Handlers.REQUEST_OUT_TOWN_ROOM) is ISFSObject left && left.GetInt("1") == tess.Id));
			}
		}
	}
}
