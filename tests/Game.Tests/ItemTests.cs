using System.Linq;
using GameServer;
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Inventory;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	/// <summary>The inventory and workshop jobs through the game's code, from the program's start.</summary>
	public class ItemTests : GameTest
	{
		const string Inventory = "UI Root/Inventory UI";
		const string Slots = Inventory + "/ItemSlotWindow/Scroll/Wrap";

		/// <summary>An item of the table in the character's bag (or at a position), as the server makes it.</summary>
		ServerItem give(ServerCharacter character, int itemId, short size = 1, byte? pos = null)
		{
			ServerItem item = server.State.NewItem(itemId, size);
			if (pos.HasValue) item.Pos = pos.Value;
			character.Items.Add(item);
			return item;
		}

		void openInventory()
		{
			click("UI Root/Town UI/TownWindow/Quick/btnInventory");
			Assert.True(waitUntil(() => active(Inventory + "/ItemSlotWindow")));
		}

		/// <summary>Yes to the question the game asks last (the message box above the others).</summary>
		void answerYes()
		{
			GameObject yes = null;
			foreach (Transform box in GameObject.Find("UI Root").transform)
			{
				if (box.name == "MessageBox UI" && box.Find("BtnYes").gameObject.activeInHierarchy) yes = box.Find("BtnYes").gameObject;
			}
			Assert.True(UICamera.Tap(yes));
			Engine.Step(Player.Program.SettleFrames);
		}

		/// <summary>The bag slot that shows the item.</summary>
		string slotOf(ServerItem item)
		{
			Transform wrap = GameObject.Find(Slots).transform;
			foreach (Transform cell in wrap)
			{
				var slot = cell.GetComponent<Script.UI.Common.UIItemSlot>();
				if (slot.ItemInfo != null && slot.ItemInfo.item_no == item.ItemNo) return Slots + "/" + cell.name;
			}
			Assert.Fail("no slot shows item " + item.ItemId);
			return null;
		}

		[Fact]
		public void EquippingAndTakingOffChangeTheStatsAndTheModel()
		{
			ServerItem sword = null, shield = null;
			ServerCharacter eve = toTown("equipper", "Eve", setup: c => { c.Level = 5; sword = give(c, 106002); shield = give(c, 310001, pos: 5); });
			openInventory();
			string attack = label(Inventory + "/CharacterInfoWindow/SimpleStatus/LabelAtk");

			click(slotOf(sword));
			click(Inventory + "/HaveItemInfoWindow/BtnEquip");
			Assert.True(waitUntil(() => InventoryManager.Instance.GetEquipItem(ItemPos.WEAPON).item_no == sword.ItemNo));
			Assert.NotEqual(attack, label(Inventory + "/CharacterInfoWindow/SimpleStatus/LabelAtk"));
			Assert.Equal(106002, CharacterManager.Instance.Player.GetComponent<FriendData>().EquipItemDic[ItemPos.WEAPON].item_id);

			click(Inventory + "/CharacterInfoWindow/SlotBag/SHIELD");
			click(Inventory + "/EquipItemInfoWindow/BtnUnEquip");
			Assert.True(waitUntil(() => InventoryManager.Instance.GetEquipItem(ItemPos.SHIELD) == null));
			Assert.False(CharacterManager.Instance.Player.GetComponent<FriendData>().EquipItemDic.ContainsKey(ItemPos.SHIELD));
			lock (server.State.Sync)
			{
				Assert.Equal(4, eve.Item(sword.ItemNo).Pos);
				Assert.Equal(0, eve.Item(shield.ItemNo).Pos);
			}
		}

		[Fact]
		public void SellingAnItemAndACountOfAStackPaysTheTablePrice()
		{
			ServerItem sword = null, potions = null;
			ServerCharacter sam = toTown("seller", "Sam", setup: c => { sword = give(c, 106002); potions = give(c, 280001, 10); });
			openInventory();

			click(slotOf(sword));
			click(Inventory + "/HaveItemInfoWindow/BtnSell");
			click(Inventory + "/ItemSellWindow/BtnOK");
			Assert.True(waitUntil(() => SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold == 50));

			click(slotOf(potions));
			click(Inventory + "/ConsumableItemSellWindow/Buttons/BtnSell");
			click(Inventory + "/ItemCountSellWindow/CountInfo/BtnPlus");
			click(Inventory + "/ItemCountSellWindow/CountInfo/BtnPlus");
			Assert.Equal("15", label(Inventory + "/ItemCountSellWindow/CountInfo/labelPriceNum"));
			click(Inventory + "/ItemCountSellWindow/BtnOK");

			Assert.True(waitUntil(() => SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold == 65));
			lock (server.State.Sync)
			{
				Assert.Equal(65, sam.Gold);
				Assert.Null(sam.Item(sword.ItemNo));
				Assert.Equal(7, sam.Item(potions.ItemNo).Size);
			}
		}

		[Fact]
		public void ItemsGoIntoTheStorageAndBackAndBothGrow()
		{
			ServerItem sword = null;
			ServerCharacter sue = toTown("storer", "Sue", setup: c => { sword = give(c, 106002); c.InventoryCount = 4; account("storer").StorageCount = 2; account("storer").Dia = 100; });
			openInventory();
			click(Inventory + "/InventoryWindow/Tabs/Storage");
			Assert.True(waitUntil(() => active(Inventory + "/StorageWindow")));

			click(slotOf(sword));
			click(Inventory + "/HaveItemInfoWindow/BtnEquip");
			Assert.True(waitUntil(() => InventoryManager.Instance.GetItemList(E_InvenMode.Storage).Count == 1));
			lock (server.State.Sync) Assert.Same(sword, account("storer").Storage.Single());

			click(Inventory + "/StorageWindow/Scroll/Wrap/Slot00");
			click(Inventory + "/EquipItemInfoWindow/BtnUnEquip");
			Assert.True(waitUntil(() => InventoryManager.Instance.GetItemList(E_InvenMode.Storage).Count == 0));
			lock (server.State.Sync) Assert.Equal(0, sue.Item(sword.ItemNo).Pos);

			// The storage's first locked slot, then the bag's: a storage row costs diamonds, the bag's next slot is free.
			click(Inventory + "/StorageWindow/Scroll/Wrap/Slot02");
			answerYes();
			Assert.True(waitUntil(() => InventoryManager.Instance.StorageCount == 22));
			click(Inventory + "/InventoryWindow/Tabs/Bag");
			click(Slots + "/Slot04");
			Assert.True(waitUntil(() => InventoryManager.Instance.InventoryCount == 5));
			lock (server.State.Sync)
			{
				Assert.Equal(50, account("storer").Dia);
				Assert.Equal(22, account("storer").StorageCount);
				Assert.Equal(5, sue.InventoryCount);
			}
		}

		[Fact]
		public void UnsealingAnItemUsesAScrollAndShowsTheItem()
		{
			ServerItem sealedBlade = null;
			ServerCharacter una = toTown("unsealer", "Una", setup: c => { sealedBlade = give(c, 106003); give(c, 900001); });
			openInventory();

			click(slotOf(sealedBlade));
			click(Inventory + "/HaveItemInfoWindow/BtnEquip");
			answerYes();

			Assert.True(waitUntil(() => active("UI Root/UnSealProduction UI/UnSealProductionWindow")));
			lock (server.State.Sync)
			{
				Assert.InRange(una.Item(sealedBlade.ItemNo).BaseValue1, 30, 40);
				Assert.Null(una.Stack(900001, 0));
			}
			Assert.False(InventoryManager.Instance.GetItem(ItemPos.INVEN, sealedBlade.ItemNo).IsSeal);
		}

		[Fact]
		public void OpeningATreasureBoxWithAKeyGivesOneOfTheKeysDrops()
		{
			ServerItem box = null;
			ServerCharacter tom = toTown("opener", "Tom", setup: c => { box = give(c, 900028); give(c, 900026); });
			openInventory();

			click(slotOf(box));
			click(Inventory + "/ConsumableItemSellWindow/Buttons/BtnEquip");
			click("UI Root/SelectKey UI/SelectKeyWindow/Grid/Key3");

			Assert.True(waitUntil(() => active("UI Root/UnSealProduction UI/UnSealProductionWindow")));
			lock (server.State.Sync)
			{
				Assert.Null(tom.Stack(900028, 0));
				Assert.Null(tom.Stack(900026, 0));
				Assert.True(tom.Gold == 1000 || tom.Stack(280001, 0) != null || tom.Stack(240001, 0) != null);
			}
		}
	}
}
