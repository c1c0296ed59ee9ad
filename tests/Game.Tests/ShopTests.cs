using System.Linq;
using GameServer;
using Script.GameSystem.Manager;
using Script.UI.CashShop;
using Xunit;

namespace Game.Tests
{
	/// <summary>The shop jobs through the game's code, from the program's start.</summary>
	public class ShopTests : GameTest
	{
		const string Shop = "UI Root/CashShop UI";
		const string Tabs = Shop + "/CashShopTabWindow/NormalTab/";
		const string Slots = Shop + "/CashShopSellWindow/ScrollView/Grid/";

		const string Coins = "UI Root/Town UI/TownWindow/Coins/";

		/// <summary>The town's shop button (or the diamond counter) opens the cash shop on its diamond page.</summary>
		void openShop(string button = "UI Root/Town UI/TownWindow/Quick/btnCashShop")
		{
			click(button);
			Assert.True(waitUntil(() => CashShopUIManager.IsCreated && label(Slots + "Slot/LabelName") != ""));
		}

		void openTab(string tab, string firstName)
		{
			click(Tabs + "Tab" + tab);
			Assert.True(waitUntil(() => label(Slots + "Slot/LabelName") == firstName));
		}

		[Fact]
		public void BuyingAShopItemTakesThePriceAndGivesTheItem()
		{
			ServerCharacter sam = toTown("shopper", "Sam", setup: c => c.Gold = 1000);
			openShop();
			openTab("Consumable", "HP Potion x10");

			click(Slots + "Slot");
			Assert.True(active(MessageBoxPath + "/Cost"));
			Assert.Equal("100", label(MessageBoxPath + "/Cost/LabelCost"));
			click(MessageBoxPath + "/BtnYes");
			Assert.True(waitUntil(() => label(Coins + "Gold/LabelValue") == "900"));
			lock (server.State.Sync)
			{
				Assert.Equal(900, sam.Gold);
				Assert.Equal(10, sam.Items.Single(i => i.ItemId == 280001).Size);
			}

			// A box bought opens at once: its drops (the drop table) show in the box window.
			click(Slots + "Slot2");
			click(MessageBoxPath + "/BtnYes");
			Assert.True(waitUntil(() => active(Shop + "/CashShopBoxOpenWindow")));
			Assert.True(active(Shop + "/CashShopBoxOpenWindow/Items/Item1"));
			Assert.False(active(Shop + "/CashShopBoxOpenWindow/Items/Item2"));
			lock (server.State.Sync)
			{
				Assert.Equal(800, sam.Gold);
				Assert.Equal(10, account("shopper").Dia);
				Assert.Equal(0, sam.Items.Single(i => i.ItemId == 106003).BaseValue1);
			}
			Assert.Equal(10, SaveDataManager.Instance.SaveData.Dia);
		}

		[Fact]
		public void ADiamondPurchaseIsRefusedUnpaidAndCreditedOnceTheStoreApprovesIt()
		{
			toTown("payer", "Pat");
			openShop(Coins + "Dia");

			// The store stand-in answers unpaid: the screen says the purchase did not go through.
			Assert.Equal("USD $0.99", label(Slots + "Slot/LabelCost"));
			click(Slots + "Slot");
			Assert.True(waitUntil(() => active("UI Root/Notice UI")));
			Assert.Equal("The purchase was cancelled.", label("UI Root/Notice UI/Label"));
			Assert.Equal(0, account("payer").Dia);

			// Only the test's own approval pays: the server checks the receipt and credits the diamonds,
			// on the account's first purchase the first-purchase reward (the reward table's 120).
			GoogleIAB.PaymentsApproved = true;
			click(Slots + "Slot");
			Assert.True(waitUntil(() => SaveDataManager.Instance.SaveData.Dia == 120));
			Assert.Equal(120, account("payer").Dia);
			Assert.Equal("120", label(Coins + "Dia/LabelValue"));
			Assert.Equal("You received the first purchase bonus.", label("UI Root/Notice UI/Label"));
		}

		[Fact]
		public void TheSeasonCostumeSellsThroughTheStoreOnceAndTheCharacterWearsItsSeason()
		{
			ServerCharacter eve = toTown("eventer", "Eve");
			const string Sale = "UI Root/SaleEvent UI/SaleEventWindow";
			click("UI Root/Town UI/TownWindow/BtnEvent");
			Assert.True(waitUntil(() => label(Sale + "/LabelItemName") == "Basic Male Outfit"));
			Assert.Equal("USD $9.99", label(Sale + "/LabelPrice"));

			GoogleIAB.PaymentsApproved = true;
			click(Sale + "/BtnBuy");
			Assert.True(waitUntil(() => CharacterManager.Instance.m_FriendData.SeasonNo == 1));
			Assert.Equal("Season Outfit is yours for this season.", label("UI Root/TouchNotice UI/DescriptionNotice/LabelDescription"));
			lock (server.State.Sync)
			{
				Assert.Equal(1, eve.SeasonNo);
				Assert.Equal(2, eve.SeasonSetId);
			}

			// The season's costume is bought once: the shop refuses it before the store is asked.
			click(Sale + "/BtnBuy");
			Assert.Equal("You already have this season's costume.", label("UI Root/Notice UI/Label"));
		}

		[Fact]
		public void NewLooksBoughtForDiamondsChangeTheCharacter()
		{
			ServerCharacter lu = toTown("looker", "Lu", setup: c => account("looker").Dia = 500);
			const string Beauty = Shop + "/BeautyWindow";
			const string Rows = Beauty + "/ScrollView/WrapContent/";
			openShop();
			click(Tabs + "TabBeauty");
			// The faces of the character's gender; the one it has is locked.
			Assert.True(waitUntil(() => active(Beauty) && active(Rows + "Row1")));
			Assert.True(active(Rows + "Row0/Lock"));
			click(Rows + "Row1/Button");
			Assert.Equal("Bright Face", label(Beauty + "/Face/LabelItemName"));
			click(Shop + "/CashShopTabWindow/DetailTab/Detail03");
			Assert.True(waitUntil(() => active(Rows + "Row1") && !active(Rows + "Row2")));
			click(Rows + "Row0/Button");
			Assert.Equal("20", label(Beauty + "/BtnBuy/Label"));

			click(Beauty + "/BtnBuy");
			Assert.True(active(Shop + "/BeautyBuyWindow"));
			Assert.Equal("20", label(Shop + "/BeautyBuyWindow/LabelTotalPrice"));
			click(Shop + "/BeautyBuyWindow/BtnOK");
			Assert.True(waitUntil(() => SaveDataManager.Instance.SaveData.Dia == 480));
			lock (server.State.Sync)
			{
				Assert.Equal(480, account("looker").Dia);
				Assert.Equal(410003, lu.Face);
				Assert.Equal(3, lu.HairColor);
			}
			// The character is made again with its new looks.
			FriendData me = CharacterManager.Instance.Player.GetComponent<FriendData>();
			Assert.Equal(410003, me.Face);
			Assert.Equal(3, me.HairColor);
		}

		[Fact]
		public void NotEnoughGoldOrDiamondsIsRefused()
		{
			ServerCharacter al = toTown("poor", "Al", setup: c => { c.Gold = 50; account("poor").Dia = 100; });
			openShop();

			// The client sees the gold is short and offers the gold page instead of buying.
			openTab("Consumable", "HP Potion x10");
			click(Slots + "Slot");
			Assert.Equal("Not enough Gold. Go to the shop?", label(MessageBoxPath + "/LabelDesc"));
			click(MessageBoxPath + "/BtnYes");
			Assert.True(waitUntil(() => label(Slots + "Slot/LabelName") == "10,000 Gold"));

			// Diamonds spent elsewhere since: the server refuses what the client thought it could pay.
			lock (server.State.Sync) account("poor").Dia = 0;
			openTab("Costume", "Basic Male Outfit");
			click(Slots + "Slot");
			click(MessageBoxPath + "/BtnYes");
			Assert.True(waitUntil(() => active(MessageBoxPath + "/BtnOK")));
			Assert.Equal("You do not have enough diamonds.", label(MessageBoxPath + "/LabelDesc"));
			lock (server.State.Sync)
			{
				Assert.Equal(50, al.Gold);
				Assert.DoesNotContain(al.Items, i => i.ItemId == 280001 || i.ItemId == 400118);
			}
		}

		[Fact]
		public void AStoreReceiptIsCreditedOnceAndOnlyForItsProduct()
		{
			toTown("replayer", "Ray");
			openShop();
			GooglePurchase paid = null;
			GoogleIABManager.purchaseSucceededEvent += p => paid = p;
			GoogleIAB.PaymentsApproved = true;
			click(Slots + "Slot");
			Assert.True(waitUntil(() => SaveDataManager.Instance.SaveData.Dia == 120));
			click(MessageBoxPath + "/BtnOK");

			// The same receipt again, as a purchase left pending is sent again on the next start.
			PurchaseManager.Instance.SendBuyShopItem(new IAPPurchaseInfo(true, paid.productId, paid.originalJson, paid.signature) { ShopIndex = 1 });
			Assert.True(waitUntil(() => active(MessageBoxPath + "/BtnOK")));
			Assert.Equal("This purchase has already been received.", label(MessageBoxPath + "/LabelDesc"));
			click(MessageBoxPath + "/BtnOK");
			// A receipt of the cheap goods offered for the dear ones.
			PurchaseManager.Instance.SendBuyShopItem(new IAPPurchaseInfo(true, "dia_330", paid.originalJson, paid.signature) { ShopIndex = 2 });
			Assert.True(waitUntil(() => active(MessageBoxPath + "/BtnOK")));
			Assert.Equal("[c][FF0000]The request failed.[-]", label(MessageBoxPath + "/LabelDesc"));
			Assert.Equal(120, account("replayer").Dia);
		}

		[Fact]
		public void TheEventShopStaysClosedWhenTheServerSaysSo()
		{
			server.State.SaleEventOpen = false;
			toTown("late", "Lee");
			Assert.False(active("UI Root/Town UI/TownWindow/BtnEvent"));
		}
	}
}
