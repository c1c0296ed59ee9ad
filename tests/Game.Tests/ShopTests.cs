using System.Linq;
using GameServer;
using Script.UI.CashShop;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	/// <summary>The shop jobs through the game's code, from the program's start.</summary>
	public class ShopTests : GameTest
	{
		const string Shop = "UI Root/CashShop UI";
		const string Tabs = Shop + "/CashShopTabWindow/NormalTab/";
		const string Slots = Shop + "/CashShopSellWindow/ScrollView/Grid/";

		/// <summary>The town's shop button opens the cash shop on its diamond page.</summary>
		void openShop()
		{
			// TODO: FRIEND_LIST has no handler yet; its FAIL box is closed until the friends' handlers land.
			if (active(MessageBoxPath + "/BtnOK")) click(MessageBoxPath + "/BtnOK");
			click("UI Root/Town UI/TownWindow/Quick/btnCashShop");
			Assert.True(waitUntil(() => CashShopUIManager.IsCreated && label(Slots + "Slot/LabelName") == "60 Diamonds"));
		}

		void openTab(string tab, string firstName)
		{
			click(Tabs + "Tab" + tab);
			Assert.True(waitUntil(() => label(Slots + "Slot/LabelName") == firstName));
		}

		[Fact]
		public void BuyingAShopItemTakesThePriceAndGivesTheItem()
		{
			ServerCharacter sam = toTown("shopper", "Sam", setUp: c => c.Gold = 1000);
			openShop();
			openTab("Consumable", "HP Potion x10");

			click(Slots + "Slot");
			Assert.True(active(MessageBoxPath + "/Cost"));
			Assert.Equal("100", label(MessageBoxPath + "/Cost/LabelCost"));
			click(MessageBoxPath + "/BtnYes");
			Assert.True(waitUntil(() => SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold == 900));
			lock (server.State.Sync)
			{
				Assert.Equal(900, sam.Gold);
				Assert.Equal(10, sam.Items.Single(i => i.ItemId == 280001).Size);
			}

			// A box bought opens at once: its drops (the drop table) show in the box window.
			click(Slots + "Slot2");
			click(MessageBoxPath + "/BtnYes");
			Assert.True(waitUntil(() => active(Shop + "/CashShopBoxOpenWindow")));
			Assert.True(active(Shop + "/CashShopBoxOpenWindow/Items/Item0"));
			Assert.False(active(Shop + "/CashShopBoxOpenWindow/Items/Item1"));
			lock (server.State.Sync)
			{
				Assert.Equal(800, sam.Gold);
				Assert.Equal(10, account("shopper").Dia);
			}
			Assert.Equal(10, SaveDataManager.Instance.SaveData.Dia);
		}
	}
}
