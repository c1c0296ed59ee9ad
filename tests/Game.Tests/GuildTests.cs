using System.Linq;
using GameServer;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Guild;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	/// <summary>The player's guild, the guild chat and the guild screens, from the town.</summary>
	public class GuildTests : GameTest
	{
		const string Chat = "UI Root/Chat UI";

		[Fact]
		public void MyGuildFollowsItsChangesAndItsMembersChat()
		{
			ServerCharacter bea = seedCharacter("bea", "Bea", 2, 2);
			lock (server.State.Sync)
			{
				bea.GuildId = 7;
				bea.GuildName = "Dawn";
				bea.GuildPosition = 1;
			}
			ServerCharacter aldo = toTown("aldo", "Aldo", setup: c => { c.GuildId = 7; c.GuildName = "Dawn"; c.GuildPosition = 1; });
			Assert.Equal(7, GuildManager.Instance.GuildID);
			Assert.Equal("Dawn", GuildManager.Instance.GuildName);

			// Aldo is made the guild's second; the guild's change reaches his game, which asks again.
			lock (server.State.Sync)
			{
				aldo.GuildPosition = 2;
				server.Handlers.GuildStatusChanged(7);
			}
			Assert.True(waitUntil(() => GuildManager.Instance.GuildPosition == GuildManager.E_GuildPosition.PartMaster));

			using (var other = new OtherPlayer(server, bea))
			{
				// Aldo writes on the guild tab of the chat; Bea reads it.
				click(Chat + "/ChatTabWindow/ToggleGuild");
				type(Chat + "/ChatInputWindow/InputText", "Hello guild");
				ISFSObject heard = null;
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
			click(Chat + "/ChatTabWindow/ToggleGuild");
			type(Chat + "/ChatInputWindow/InputText", "Anyone?");
			Assert.True(waitUntil(() => Object.FindObjectsOfType<UILabel>().Any(l => l.text.Contains("You are not in a guild."))));
		}

		/// <summary>Opens the screen as its code would, and lets it start.</summary>
		static void open<T>() where T : UIManagerBase<T>
		{
			UIManagerBase<T>.CreateUI();
			Engine.Step(Player.Program.SettleFrames);
		}

		[Fact]
		public void EachGuildScreenShowsWhatItsCodeShows()
		{
			toTown("aldo", "Aldo");

			// Nothing in the game opens the guild screens; each is opened as its code would be.
			open<GuildCreateUIManager>();
			const string Create = "UI Root/GuildCreate UI";
			click(Create + "/GuildCreateTitleWindow/tab/Rank");
			Assert.True(active(Create + "/GuildListWindow"));
			Assert.Equal("Guild Ranking", label(Create + "/GuildListWindow/labelUIName"));
			click(Create + "/GuildCreateTitleWindow/tab/Create");
			Assert.False(active(Create + "/GuildListWindow"));
			Assert.True(active(Create + "/GuildCreateWindow"));
			// A random emblem: one design and colour on in each strip, the emblem in the colours picked.
			click(Create + "/GuildCreateWindow/btnRandom");
			foreach (string strip in new[] { "IconDesign", "BgDesign", "IconColor", "BgColor" })
			{
				Assert.Single(GameObject.Find(Create + "/GuildCreateWindow/" + strip + "/Root").GetComponentsInChildren<UIToggle>().Where(t => t.value));
			}
			Assert.Equal(colorOn(Create + "/GuildCreateWindow/IconColor/Root", Script.Data.Enum.E_GuildEmblem.Icon),
				GameObject.Find(Create + "/GuildCreateWindow/guildEmblem/Icon").GetComponent<UITexture>().color);
			Assert.Equal(colorOn(Create + "/GuildCreateWindow/BgColor/Root", Script.Data.Enum.E_GuildEmblem.Background),
				GameObject.Find(Create + "/GuildCreateWindow/guildEmblem/Bg").GetComponent<UITexture>().color);
			click(Create + "/GuildCreateTitleWindow/btnBack");
			Assert.False(GuildCreateUIManager.IsCreated);

			open<GuildManagementUIManager>();
			const string Manage = "UI Root/GuildManagement UI/GuildManagementWindow";
			Assert.True(active(Manage + "/expBar"));
			Assert.Equal(600, GameObject.Find(Manage + "/sideBG").GetComponent<UISprite>().height);
			click(Manage + "/toggle/Info");
			Assert.True(active("UI Root/GuildManagement UI/GuildInfoWindow"));
			Assert.False(active("UI Root/GuildManagement UI/GuildRequestWindow"));
			click(Manage + "/toggle/Request");
			Assert.True(active("UI Root/GuildManagement UI/GuildRequestWindow"));
			Assert.False(active(Manage + "/line"));

			// The member window's close takes the management screen with it.
			open<GuildMemberInfoUIManager>();
			Assert.Equal("길드원 정보", label("UI Root/GuildMemberInfo UI/GuildMemberInfoWindow/labelUIName"));
			click("UI Root/GuildMemberInfo UI/GuildMemberInfoWindow/btnClose");
			Assert.False(GuildManagementUIManager.IsCreated);

			open<GuildRankingUIManager>();
			Assert.Equal("Guild Ranking", label("UI Root/GuildRanking UI/GuildRankingWindow/labelUIName"));
			open<GuildSkillUIManager>();
			Assert.Equal("0", label("UI Root/GuildSkill UI/GuildSkillWindow/labelGuildSkillPointValue"));
			open<GuildUpgradeUIManager>();
			Assert.Equal("Upgrade 관리소(임시)", label("UI Root/GuildUpgrade UI/GuildUpgradeWindow/labelUIName"));
			open<GuildLoginCheckUIManager>();
			int count = int.Parse(label("UI Root/GuildLoginCheck UI/GuildLoginCheckWindow/progressBar/rewards/Reward1/LabelCount"));
			Assert.InRange(count, 1, 29);
			open<GuildVIPUIManager>();
			Assert.True(active("UI Root/GuildVIP UI/GuildVIPWindow"));
			open<GuildTownUIManager>();
			Assert.True(active("UI Root/GuildTown UI/GuildTownWindow"));
		}

		/// <summary>The palette colour of the strip's toggle that is on (the strip's cells are numbered from 1).</summary>
		static Color colorOn(string strip, Script.Data.Enum.E_GuildEmblem type)
		{
			Transform root = GameObject.Find(strip).transform;
			for (int i = 0; i < root.childCount; i++)
			{
				if (root.GetChild(i).GetComponent<UIToggle>().value) return Script.Data.Enum.GuildEmblemInfo.GetEmblemColor(type, i + 1);
			}
			return Color.clear;
		}
	}
}
