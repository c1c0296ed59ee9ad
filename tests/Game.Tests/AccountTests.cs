using System.Linq;
using GameServer;
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.CashShop;
using Script.UI.LoginEvent;
using Script.UI.Roulette;
using Script.UI.Setting;
using Script.UI.Town;
using Script.UI.VIP;
using Script.UI.VIPLevelUp;
using Script.UI.Webview;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The account, settings and rewards jobs through the game's code, from the program's start:
	/// settings, log out, the web pages, the daily login bonus, the roulette, VIP, quitting,
	/// anti-cheat reports and the developer screens.
	/// </summary>
	public class AccountTests : GameTest
	{
		const string TownWindowPath = "UI Root/Town UI/TownWindow";
		const string SettingPath = "UI Root/Setting UI/SettingWindow";
		const string OptionPath = "UI Root/Setting UI/OptionWindow";
		const string AccountPath = "UI Root/Setting UI/AccountWindow";

		readonly RuntimePlatform platform = Settings.Platform;

		public override void Dispose()
		{
			base.Dispose();
			Settings.Platform = platform;
		}

		/// <summary>The web view on the page the web window shows.</summary>
		static WebViewObject webView()
		{
			return GameObject.Find(WebViewWindowPath).GetComponent<WebViewObject>();
		}

		[Fact]
		public void SettingsAreKeptAndInForceAfterARestart()
		{
			toTown("optioner", "Opal");
			Assert.True(waitUntil(() => account("optioner").PushToken != null));

			click(TownWindowPath + "/BtnSetting");
			click(SettingPath + "/Tabs/ToggleOption");
			Assert.True(active(OptionPath));
			click(OptionPath + "/GraphicLow");
			click(OptionPath + "/BgmOff");
			click(OptionPath + "/EffectSoundOff");
			click(OptionPath + "/MessageOff");
			Player.Program.Run("choose \"" + OptionPath + "/Language\" 한국어");
			Assert.Equal("Korean", NGUILocalization.instance.currentLanguage);
			// Push is given up as the screen closes.
			click(SettingPath + "/BtnClose");
			Assert.True(waitUntil(() => account("optioner").PushToken == null));

			restart();
			Assert.Equal(OptionManager.E_TownGraphicMode.Low, OptionManager.Instance.TownGraphicMode);
			Assert.Equal(0f, SoundManager.Instance.BGMVolume);
			Assert.Equal(0f, SoundManager.Instance.EffectVolume);
			Assert.Equal("Korean", NGUILocalization.instance.currentLanguage);
			click(TitleWindowPath + "/BtnLineLogin");
			acceptTerms();
			type(MessageBoxPath + "/Input", "optioner");
			click(MessageBoxPath + "/BtnYes");
			toCharacterScene();
			Assert.Null(account("optioner").PushToken);

			// The option page shows what was kept; push on again registers the device.
			click(SelectWindowPath + "/BtnStart");
			Assert.True(waitUntil(() => LoadingManager.loadedLevelName == "Town" && !LoadingManager.IsVisible && TownUIManager.IsCreated));
			Assert.Equal("업적", label(TownWindowPath + "/Quick/btnAchievement/Label"));
			click(TownWindowPath + "/BtnSetting");
			click(SettingPath + "/Tabs/ToggleOption");
			Assert.True(GameObject.Find(OptionPath + "/GraphicLow").GetComponent<UIToggle>().value);
			Assert.True(GameObject.Find(OptionPath + "/BgmOff").GetComponent<UIToggle>().value);
			Assert.Equal("한국어", GameObject.Find(OptionPath + "/Language").GetComponent<UIPopupList>().value);
			Assert.Equal("그래픽", label(OptionPath + "/LabelGraphic"));
			// Every language of the list has its texts (the English ones where the project has none), English too.
			foreach (string language in new[] { "ภาษาไทย", "tiếng Việt", "Bahasa Indonesia", "English" })
			{
				Player.Program.Run("choose \"" + OptionPath + "/Language\" " + language);
				Assert.Equal("Achievements", label(TownWindowPath + "/Quick/btnAchievement/Label"));
			}
			// The open screen is labelled again at once.
			Assert.Equal("Graphics", label(OptionPath + "/LabelGraphic"));
			click(OptionPath + "/MessageOn");
			click(SettingPath + "/BtnClose");
			Assert.True(waitUntil(() => account("optioner").PushToken != null));
			Assert.Equal(1, account("optioner").PushPlatform);
		}

		[Fact]
		public void LogOutGoesBackToTheTitleAndStaysLoggedOut()
		{
			// A guest's login goes on by itself at the next start, until it logs out.
			toTitle();
			ServerCharacter gus = seedCharacter(NonCreateSingleton<LoginManager>.Instance.UUID, "Gus", 1, 1);
			gus.Tutorial = (int)E_TutorialType.Skip;
			guestLogin();
			click(SelectWindowPath + "/BtnStart");
			Assert.True(waitUntil(() => LoadingManager.loadedLevelName == "Town" && !LoadingManager.IsVisible && TownUIManager.IsCreated));
			Assert.Equal(1, PlayerPrefs.GetInt("GUEST_AUTO_LOGIN", 0));

			logOut();
			// Nothing of the town is left over the title (its character, its screens), and the
			// frames go on without an error.
			Assert.Null(GameObject.Find("Player(Clone)"));
			Assert.Equal(new[] { "Camera", "TopBorder", "BottomBorder", "Title UI" }, GameObject.Find("UI Root").transform.Cast<Transform>().Select(t => t.name));
			Assert.DoesNotContain("[Exception]", logOf(() => Engine.Step(60)));

			// Logging in again enters the town's room again; a log out in the middle of a tutorial
			// (the first dungeon's, which starts in the town) takes its screen along.
			lock (server.State.Sync) gus.Tutorial = (int)(E_TutorialType.Intro | E_TutorialType.Town);
			// The data tables, kept from the first login, are not read in a second time.
			Assert.DoesNotContain("[Error]", logOf(guestLogin));
			click(SelectWindowPath + "/BtnStart");
			Assert.True(waitUntil(() => { lock (server.State.Sync) return server.State.TownMembers.Count == 1; }));
			Assert.True(waitUntil(() => Script.UI.Tutorial.TutorialUIManager.IsCreated));
			logOut();
			Assert.False(Script.UI.Tutorial.TutorialUIManager.IsCreated);
			Assert.Equal(NetworkManager.E_ServerState.None, NetworkManager.Instance.mLoginState);
			Assert.Empty(server.State.Users);

			restart();
			Assert.Equal(LoginManager.E_LoginState.None, NonCreateSingleton<LoginManager>.Instance.LoginState);
			Assert.Equal(NetworkManager.E_ServerState.None, NetworkManager.Instance.mLoginState);
		}

		/// <summary>From the town: settings, log out, yes; the title.</summary>
		void logOut()
		{
			click(TownWindowPath + "/BtnSetting");
			click(AccountPath + "/BtnLogOut");
			click(MessageBoxPath + "/BtnYes");
			toLoginButton();
		}

		[Fact]
		public void TheNoticeSupportIntroAndCreditPagesOpen()
		{
			// On the phone the login shows the notice page first; closing it goes on to the server.
			Settings.Platform = RuntimePlatform.Android;
			ServerCharacter character = seedCharacter("reader", "Rea", 2, 2);
			character.Tutorial = (int)E_TutorialType.Skip;
			toTitle();
			click(TitleWindowPath + "/BtnLineLogin");
			acceptTerms();
			type(MessageBoxPath + "/Input", "reader");
			click(MessageBoxPath + "/BtnYes");
			Assert.True(active(WebViewWindowPath));
			Assert.Equal("http://notice.example/notice/?lang=en", webView().Url);
			Assert.Equal(NetworkManager.E_ServerState.None, NetworkManager.Instance.mLoginState);
			toCharacterScene();
			Assert.Equal(0, account("reader").PushPlatform);
			click(SelectWindowPath + "/BtnStart");
			Assert.True(waitUntil(() => LoadingManager.loadedLevelName == "Town" && !LoadingManager.IsVisible && TownUIManager.IsCreated));

			click(TownWindowPath + "/BtnSetting");
			click(AccountPath + "/BtnNotice");
			Assert.StartsWith("http://notice.example/notice/?id=", webView().Url);
			Assert.EndsWith("&lang=en", webView().Url);
			click(WebViewWindowPath + "/BtnCancel");
			Assert.False(WebViewUIManager.IsCreated);
			click(AccountPath + "/BtnContact");
			Assert.StartsWith("http://events.example/", webView().Url);
			click(WebViewWindowPath + "/BtnCancel");
			// The intro and credits open in the phone's browser (the log names the address), at the
			// addresses of the language file.
			Assert.Contains("OpenURL: " + NGUILocalization.instance.Get(E_LocalizeKey.A1140), logOf(() => click(AccountPath + "/BtnIntro")));
			Assert.Contains("OpenURL: " + NGUILocalization.instance.Get(E_LocalizeKey.A1179), logOf(() => click(AccountPath + "/BtnCredit")));
		}

		const string LoginEventPath = "UI Root/LoginEvent UI";

		/// <summary>From the town back to the character list (settings, change character) and in again with the character.</summary>
		void reenterTown()
		{
			click(TownWindowPath + "/BtnSetting");
			click(AccountPath + "/BtnCharacterChange");
			click(MessageBoxPath + "/BtnYes");
			Assert.True(waitUntil(() => LoadingManager.loadedLevelName == "Char_Create" && !LoadingManager.IsVisible && active(SelectWindowPath + "/BtnStart")));
			click(SelectWindowPath + "/BtnStart");
			Assert.True(waitUntil(() => LoadingManager.loadedLevelName == "Town" && !LoadingManager.IsVisible));
			Engine.Step(Player.Program.SettleFrames);
		}

		[Fact]
		public void TheDaysLoginBonusShowsAndGoesToTheGiftBox()
		{
			System.DateTime today = new System.DateTime(2026, 12, 10, 9, 0, 0);
			server.State.Clock = () => today;
			toTown("bonus", "Bo");

			// The next day's first entry: the first day of the month's bonus, 1000 gold, in the gift
			// box, which the town's mail button shows.
			today = today.AddDays(1);
			reenterTown();
			Assert.True(waitUntil(() => active(LoginEventPath + "/LoginRewardWindow")));
			Assert.True(active(LoginEventPath + "/LoginEventWindow"));
			Assert.Equal("Days logged in: 1", label(LoginEventPath + "/LoginEventWindow/LabelLoginCount"));
			Assert.Equal("Event: 12/1 - 12/31", label(LoginEventPath + "/LoginEventWindow/LabelEventPeriod"));
			Assert.True(active(LoginEventPath + "/LoginEventWindow/ItemList/Day01/Check"));
			Assert.False(active(LoginEventPath + "/LoginEventWindow/ItemList/Day02/Check"));
			Assert.Equal("Here is your day 1 login reward.", label(LoginEventPath + "/LoginRewardWindow/LabelDescription"));
			Assert.Equal(1000, account("bonus").Gifts.Single(g => g.GiftType == (byte)E_GiftType.GOLD).Gift);
			click(LoginEventPath + "/LoginRewardWindow/BtnClose");
			click(LoginEventPath + "/LoginEventWindow/BtnClose");
			Assert.False(LoginEventUIManager.IsCreated);
			Assert.True(active(TownWindowPath + "/BtnMail/MailNewIcon"));
		}

		[Fact]
		public void TheBonusComesOnceADayAndTheNextDayBringsTheNextOne()
		{
			System.DateTime today = new System.DateTime(2026, 12, 10, 9, 0, 0);
			server.State.Clock = () => today;
			ServerCharacter character = toTown("daily", "Dai");
			lock (server.State.Sync)
			{
				// Today it had the first day of the month's bonus.
				character.BonusYYMM = 2612;
				character.BonusDays = 1;
			}

			reenterTown();
			Assert.False(LoginEventUIManager.IsCreated);
			Assert.Equal(1, character.BonusDays);

			// The second day of the table: 10 diamonds.
			today = today.AddDays(1);
			reenterTown();
			Assert.True(waitUntil(() => active(LoginEventPath + "/LoginRewardWindow")));
			Assert.Equal("Days logged in: 2", label(LoginEventPath + "/LoginEventWindow/LabelLoginCount"));
			Assert.Equal(10, account("daily").Gifts.Single(g => g.GiftType == (byte)E_GiftType.DIA).Gift);

			click(LoginEventPath + "/LoginRewardWindow/BtnClose");
			click(LoginEventPath + "/LoginEventWindow/BtnClose");

			// A month the table has no rows for has no bonus.
			today = new System.DateTime(2030, 1, 1, 9, 0, 0);
			reenterTown();
			Assert.False(LoginEventUIManager.IsCreated);
			Assert.Single(account("daily").Gifts);
		}

		const string RoulettePath = "UI Root/Roulette UI";

		/// <summary>In the town with friend points to spend; the roulette machine's touch opens its screen.</summary>
		ServerCharacter toRoulette(string name, int friendPoints)
		{
			lock (server.State.Sync)
			{
				account(name).FriendPoint = friendPoints;
			}
			ServerCharacter character = toTown(name, name);
			Player.Program.Run("touch Roulette");
			Assert.True(active(RoulettePath + "/RouletteWindow"));
			Assert.True(active("Roulette/BtnStart"));
			return character;
		}

		[Fact]
		public void TheRouletteGivesTheSlotsPrize()
		{
			// The server's pick: the table's eighth slot, an item that everyone is told of.
			server.State.RouletteSpin = count => 7;
			toRoulette("spinner", 150);
			Assert.False(TownUIManager.IsVisible);
			Assert.Equal("100", label("Roulette/BtnStart/LabelCost"));

			click("Roulette/BtnStart");
			Assert.True(waitUntil(() => active(RoulettePath + "/ResultWindow")));
			Assert.Contains(account("spinner").Gifts, g => g.GiftType == Handlers.GIFT_ITEM && g.Gift == 900026);
			Assert.Equal(50, account("spinner").FriendPoint);
			Assert.Equal(50, SaveDataManager.Instance.SaveData.FriendPoint);
			Assert.Equal(1, DailyCheckManager.Instance.RouletteFPCount);
			Assert.True(active(RoulettePath + "/ResultWindow/Item"));
			click(RoulettePath + "/ResultWindow/BtnOK");
			click(RoulettePath + "/RouletteWindow/BtnClose");
			Assert.False(RouletteUIManager.IsCreated);
			Assert.True(TownUIManager.IsVisible);
			Assert.True(active(TownWindowPath + "/BtnMail/MailNewIcon"));
		}

		[Fact]
		public void NoSpinIsLeftWithoutFriendPointsOrDiamonds()
		{
			// Friend points for one spin: the next costs more, so it asks for diamonds, which the
			// player has none of; the server is not asked.
			toRoulette("loser", 100);
			click("Roulette/BtnStart");
			Assert.True(waitUntil(() => active(RoulettePath + "/ResultWindow")));
			click(RoulettePath + "/ResultWindow/BtnOK");
			Assert.Equal("10", label("Roulette/BtnStart/LabelCost"));
			Assert.True(active(RoulettePath + "/RouletteWindow/Arrow"));

			click("Roulette/BtnStart");
			Assert.True(active(MessageBoxPath + "/BtnYes"));
			click(MessageBoxPath + "/BtnNo");
			Assert.Equal(1, account("loser").RouletteFPCount);
			Assert.Equal(0, account("loser").RouletteDiaCount);
		}

		[Fact]
		public void ASpinTheServerRefusesLeavesTheBackKeyWorking()
		{
			// The screen saw friend points that the server no longer holds, so it asks and is refused.
			toRoulette("refused", 150);
			lock (server.State.Sync) account("refused").FriendPoint = 0;
			click("Roulette/BtnStart");
			Assert.True(waitUntil(() => GameObject.Find(RoulettePath + "/RouletteWindow/BtnClose").GetComponent<UIButton>().isEnabled));

			Player.Program.Run("back");
			Assert.False(RouletteUIManager.IsCreated);
		}

		const string VIPPath = "UI Root/VIP UI/MyVIPWindow";
		const string VIPLevelUpPath = "UI Root/VIPLevelUp UI";

		[Fact]
		public void TheVIPScreenShowsTheLevelsBenefitsAndRewardsAndALevelGainedIsCelebrated()
		{
			lock (server.State.Sync)
			{
				account("patron").VipExp = 50;
			}
			ServerCharacter character = toTown("patron", "Pat");

			click(TownWindowPath + "/BtnVIP");
			Assert.True(active(VIPPath));
			Assert.Equal("VIP0", label(VIPPath + "/MyVIPInfo/LabelVIPLevel"));
			Assert.Equal("50/100", label(VIPPath + "/MyVIPInfo/LabelPercent"));
			Assert.Contains("No benefits", label(VIPPath + "/BenefitsInfo/NowBenefits/Line1"));
			// The next level's benefits and rewards, from the VIP tables.
			click(VIPPath + "/BtnRight");
			Assert.Equal("VIP 1", label(VIPPath + "/BenefitsInfo/NowBenefits/LabelVIPLevel"));
			Assert.Contains("Stage clear cards +1", label(VIPPath + "/BenefitsInfo/NowBenefits/Line1"));
			Assert.Contains("Max action points +10", label(VIPPath + "/BenefitsInfo/NowBenefits/Line2"));
			Assert.True(active(VIPPath + "/VIPRewardInfo/Item2"));
			Assert.False(active(VIPPath + "/VIPRewardInfo/Item3"));

			// Buying diamonds leads to the shop's diamond page; the diamonds bought (the first purchase's
			// 120, paid by the test's own approval) are VIP exp: the new level is celebrated, and the
			// character has the level's rewards.
			click(VIPPath + "/BtnBuyDia");
			Assert.True(CashShopUIManager.IsCreated);
			Assert.Equal(E_ShopType.Diamond, CashShopUIManager.Instance.GetWindow<CashShopTabWindow>().NormalTabHelper.SelectedTab);
			GoogleIAB.PaymentsApproved = true;
			click("UI Root/CashShop UI/CashShopSellWindow/ScrollView/Grid/Slot");
			Assert.True(waitUntil(() => active(VIPLevelUpPath + "/VIPLevelUpProductionWindow")));
			Assert.Equal("You reached VIP 1!", label(VIPLevelUpPath + "/VIPLevelUpProductionWindow/LabelDescription"));
			click(VIPLevelUpPath + "/VIPLevelUpProductionWindow/BtnOK");
			Assert.True(active(VIPLevelUpPath + "/VIPLevelUpWindow"));
			click(VIPLevelUpPath + "/VIPLevelUpWindow/BtnClose");
			Assert.False(VIPLevelUpUIManager.IsCreated);
			Assert.Equal("VIP1", label(VIPPath + "/MyVIPInfo/LabelVIPLevel"));
			Assert.Equal(2000, character.Gold);
			Assert.Contains(character.Items, i => i.ItemId == 280001 && i.Size == 10);
		}

		[Fact]
		public void TheBackKeyClosesTheOpenScreenThenAsksToQuit()
		{
			toTown("leaver", "Lea");
			click(TownWindowPath + "/BtnSetting");
			Player.Program.Run("back");
			Assert.False(SettingUIManager.IsCreated);

			// With no screen open the device's dialog asks; No goes back to the game.
			Player.Program.Run("back");
			Assert.Contains("button: Yes", GuiInput.LastFrame);
			Player.Program.Run("click No");
			Assert.DoesNotContain("button: Yes", GuiInput.LastFrame);
			Assert.False(Engine.Quitting);

			Player.Program.Run("back");
			Player.Program.Run("click Yes");
			Assert.True(Engine.Quitting);
		}

		[Fact]
		public void CheatReportsReachTheServer()
		{
			toTown("cheater", "Che");
			// A hit the player lands is reported once ("a," and its damage).
			EnemyAttack.OnDie(true, false, false, 500);
			EnemyAttack.OnDie(true, false, false, 700);
			Assert.True(waitUntil(() => account("cheater").Reports.Count > 0));
			Engine.Step(Player.Program.SettleFrames);
			Assert.Equal(new[] { "a,500" }, account("cheater").Reports);
		}

		[Fact]
		public void TheCrossFadeViewerPlaysACombosFirstStep()
		{
			Player.Program.Start("CrossFadeTest");
			// The character is dressed and the fighter's list read a second after the start.
			Assert.True(waitUntil(() => GameObject.Find("AnimationName Popup List").GetComponent<UIPopupList>().items.Count > 0));
			Player.Program.Run("choose \"AnimationName Popup List\" OHS_Combo01_A");
			// The touch, seen in its own frame (the stand-in's clips have no length).
			Player.Input.Click("AnimationName Popup Play Button");

			Animation animation = GameObject.FindWithTag("UIPlayer").transform.GetChild(0).animation;
			Assert.True(animation.IsPlaying("OHS_Combo01_A"));
		}

		[Fact]
		public void TheFPSOverlayShowsTheSceneAndServer()
		{
			Player.Program.Start("FPSCounter");
			Engine.Step(60);
			string[] overlay = GuiInput.LastFrame.Last().Split(System.Environment.NewLine);
			Assert.Contains("Scene: FPSCounter", overlay);
			Assert.Contains("Server: " + NetworkManager.Instance.mServerType, overlay);
			Assert.Contains("Resol: " + Screen.width + "x" + Screen.height, overlay);
		}
	}
}
