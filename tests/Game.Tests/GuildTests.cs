/*
 * Checks guild membership and guild chat between the game client in town and a second connection
 * standing in for another player. Bea's guild fields are seeded under the server lock, and Aldo
 * enters town with the same guild. The other connection then joins the town room, and the chat is
 * opened through it. Messages are then checked in both directions: the client's guild tab to the
 * server, and the server's packet back to the client's labels.
 */
using System.Linq;
using GameServer;
using Script.GameSystem.Manager;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	/// <summary>The player's guild and the guild chat, from the town (the chat opened by a whisper to another there).</summary>
	public class GuildTests : TownRoomTest
	{
		const string Chat = ChatPath;

		[Fact]
		public void MyGuildsMembersChat()
		{
			ServerCharacter bea = seedCharacter("bea", "Bea", 2, 2);
			// Bea's record is server state, so it is changed only while holding server.State.Sync.
			lock (server.State.Sync)
			{
				bea.GuildId = 7;
				bea.GuildName = "Dawn";
				bea.GuildPosition = 1;
			}
			toTown("aldo", "Aldo", setup: c => { c.GuildId = 7; c.GuildName = "Dawn"; c.GuildPosition = 1; });
			Assert.Equal(7, GuildManager.Instance.GuildID);
			Assert.Equal("Dawn", GuildManager.Instance.GuildName);

			Assert.True(waitUntil(() => MultiTownManager.Instance.IsConnected));
			using (var other = new OtherPlayer(server, bea))
			{
				// Key "0" of the join reply carries 1 when the room accepted the second player.
				Assert.Equal(1, other.Request(Handlers.REQUEST_JOIN_TOWN_ROOM).GetByte("0"));
				openChat(other, bea);
				// Aldo writes on the guild tab of the chat; Bea reads it.
				click(Chat + "/ChatTabWindow/ToggleGuild");
				type(Chat + "/ChatInputWindow/InputText", "Hello guild");
				ISFSObject heard = null;
				// The guild message is taken from the other connection's inbound queue; key "2"
				// holds the sender's name and key "3" the text, while the answer below puts its
				// text under key "1".
				Assert.True(waitUntil(() => (heard = other.Take(Handlers.GUILD_CHAT_MSG)) != null));
				Assert.Equal("Aldo", heard.GetUtfString("2"));
				Assert.Equal("Hello guild", heard.GetUtfString("3"));

				// Bea answers; Aldo's chat shows it.
				SFSObject answer = SFSObject.NewInstance();
				answer.PutUtfString("1", "Hi Aldo");
				other.Send(Handlers.GUILD_CHAT_MSG, answer);
				Assert.True(waitUntil(() => Object.FindObjectsOfType<UILabel>().Any(l => l.text.Contains("Hi Aldo"))));
			}
		}

		[Fact]
		public void GuildChatWithoutAGuildGetsTheGamesMessage()
		{
			toTown("aldo", "Aldo");
			Assert.Equal(0, GuildManager.Instance.GuildID);
			Assert.True(waitUntil(() => MultiTownManager.Instance.IsConnected));
			using (OtherPlayer bob = otherInTown("Bob", out ServerCharacter bobs))
			{
				openChat(bob, bobs);
				click(Chat + "/ChatTabWindow/ToggleGuild");
				type(Chat + "/ChatInputWindow/InputText", "Anyone?");
				// Aldo has guild id 0, so no chat goes to Bob; the client's chat shows the refusal
				// line instead.
				Assert.True(waitUntil(() => Object.FindObjectsOfType<UILabel>().Any(l => l.text.Contains("You are not in a guild."))));
			}
		}
	}
}
