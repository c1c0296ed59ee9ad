/*
 * Drives the game's inventory, shop and workshop screens by clicking UI paths, then checks the
 * client's managers and the server's ServerCharacter records. Each test seeds items with give
 * inside toTown's setup callback and opens the bag. It then follows a fixed order: a slot found by
 * slotOf, an action button, the workshop panel awaited by reachWorkshop, and any question answered
 * by answerYes. Client changes are awaited with waitUntil, because the server's reply comes after
 * the click. Assertions on server data are made while holding server.State.Sync.
 */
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
		/// <summary>
		/// The bag's grid of item cells; slotOf searches it unless another list is passed.
		/// </summary>
		const string Slots = Inventory + "/ItemSlotWindow/Scroll/Wrap";

		/// <summary>An item of the table in the character's bag (or at a position), as the server makes it.</summary>
		ServerItem give(ServerCharacter character, int itemId, short size = 1, byte? pos = null)
		{
			// When pos is null, the position NewItem gave the item stays as it is.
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
			// Each MessageBox UI child with an active BtnYes overwrites yes, so the one latest in
			// UI Root's child order wins.
			foreach (Transform box in GameObject.Find("UI Root").transform)
			{
				if (box.name == "MessageBox UI" && box.Find("BtnYes").gameObject.activeInHierarchy) yes = box.Find("BtnYes").gameObject;
			}
			Assert.True(UICamera.Tap(yes));
			// The frames stepped after the tap let the screen the answer opens come up before the
			// next click.
			Engine.Step(Player.Program.SettleFrames);
		}

		/// <summary>Yes to the game's offer to buy: the shop opens on the page with the goods at the slot, bought after their price; back from the shop.</summary>
		void buyOffered(string slot, string name, int itemId)
		{
			// The first yes accepts the offer; the shop is then awaited until the slot shows the
			// expected name, and the second yes confirms the purchase.
			answerYes();
			const string Goods = "UI Root/CashShop UI/CashShopSellWindow/ScrollView/Grid/";
			Assert.True(waitUntil(() => active(Goods + slot) && label(Goods + slot + "/LabelName") == name));
			click(Goods + slot);
			answerYes();
			// The purchase counts as done once the client holds the item in its bag.
			Assert.True(waitUntil(() => InventoryManager.Instance.GetItem(ItemPos.INVEN, itemId) != null));
			click("UI Root/CashShop UI/CashShopTitleWindow/BtnBack");
		}

		/// <summary>The slot of a list (the bag's by default) that shows the item.</summary>
		string slotOf(ServerItem item, string list = Slots)
		{
			Assert.True(waitUntil(() => GameObject.Find(list) != null));
			foreach (Transform cell in GameObject.Find(list).transform)
			{
				var slot = cell.GetComponent<Script.UI.Common.UIItemSlot>();
				// The first active cell whose ItemInfo carries the item's number wins; inactive
				// cells are skipped even when they hold an ItemInfo.
				if (slot.ItemInfo != null && slot.ItemInfo.item_no == item.ItemNo && cell.gameObject.activeInHierarchy) return list + "/" + cell.name;
			}
			// Assert.Fail throws, so the null return below only satisfies the method's return
			// type.
			Assert.Fail("no slot shows item " + item.ItemId);
			return null;
		}

		/// <summary>The player walks to the workshop NPC, which opens the workshop.</summary>
		void reachWorkshop(string panel)
		{
			Assert.True(waitUntil(() => active(panel)));
			// Settle frames after the panel shows, so that the first click lands on a ready
			// workshop.
			Engine.Step(Player.Program.SettleFrames);
		}

		[Fact]
		public void EquippingAndTakingOffChangeTheStatsAndTheModel()
		{
			ServerItem sword = null, shield = null;
			// The sword has no position, so it stays where NewItem put it, while the shield is
			// given at Pos 5; level 5 is set along with them.
			ServerCharacter eve = toTown("equipper", "Eve", setup: c => { c.Level = 5; sword = give(c, 106002); shield = give(c, 310001, pos: 5); });
			openInventory();
			// The attack label's text is kept before equipping, so that a change can be detected
			// after it.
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
			// After the swap the sword sits at Pos 4, the position the pauper test also reads as
			// the worn weapon, and the removed shield falls back to Pos 0.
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
			// The potions are one stack of 10.
			ServerCharacter sam = toTown("seller", "Sam", setup: c => { sword = give(c, 106002); potions = give(c, 280001, 10); });
			openInventory();

			click(slotOf(sword));
			click(Inventory + "/HaveItemInfoWindow/BtnSell");
			click(Inventory + "/ItemSellWindow/BtnOK");
			// The client's gold reaches 50 once the sword is sold.
			Assert.True(waitUntil(() => SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold == 50));

			click(slotOf(potions));
			click(Inventory + "/ConsumableItemSellWindow/Buttons/BtnSell");
			// Two plus clicks lift the count from one to three, and 15 is three at five each; this
			// matches the gold going from 50 to 65 and the stack from 10 to 7.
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
			// The bag has 4 open slots and the storage 2; 100 diamonds pays for exactly one
			// storage row.
			ServerCharacter sue = toTown("storer", "Sue", setup: c => { sword = give(c, 106002); c.InventoryCount = 4; account("storer").StorageCount = 2; account("storer").Dia = 100; });
			openInventory();
			click(Inventory + "/InventoryWindow/Tabs/Storage");
			Assert.True(waitUntil(() => active(Inventory + "/StorageWindow")));

			click(slotOf(sword));
			// On the storage tab the equip button moves the bag item into storage.
			click(Inventory + "/HaveItemInfoWindow/BtnEquip");
			Assert.True(waitUntil(() => InventoryManager.Instance.GetItemList(E_InvenMode.Storage).Count == 1));
			// Assert.Same checks that the server's storage holds the very ServerItem object that
			// give created.
			lock (server.State.Sync) Assert.Same(sword, account("storer").Storage.Single());

			click(Inventory + "/StorageWindow/Scroll/Wrap/Slot00");
			click(Inventory + "/EquipItemInfoWindow/BtnUnEquip");
			Assert.True(waitUntil(() => InventoryManager.Instance.GetItemList(E_InvenMode.Storage).Count == 0));
			lock (server.State.Sync) Assert.Equal(0, sue.Item(sword.ItemNo).Pos);

			// The storage's first locked slot, then the bag's: a storage row costs diamonds, the bag's next slot is free.
			click(Inventory + "/StorageWindow/Scroll/Wrap/Slot02");
			answerYes();
			// The storage grows from 2 to 22, so a row adds 20 slots and, as asserted below, costs
			// 50 of the 100 diamonds.
			Assert.True(waitUntil(() => InventoryManager.Instance.StorageCount == 22));
			click(Inventory + "/InventoryWindow/Tabs/Bag");
			// With 4 open bag slots, Slot00 to Slot03, Slot04 is the first locked one.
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
		public void UnsealingAnItemUsesAScrollBoughtFromTheOfferAndShowsTheItem()
		{
			ServerItem sealedBlade = null;
			// The 100 gold is spent entirely on the scroll, as the later check that gold is 0
			// shows.
			ServerCharacter una = toTown("unsealer", "Una", setup: c => { sealedBlade = give(c, 106003); c.Gold = 100; });
			openInventory();

			// Without a scroll the game offers one: yes opens the shop's page that sells it.
			click(slotOf(sealedBlade));
			click(Inventory + "/HaveItemInfoWindow/BtnEquip");
			buyOffered("Slot3", "Seal-off Scroll", 900001);

			openInventory();
			click(slotOf(sealedBlade));
			click(Inventory + "/HaveItemInfoWindow/BtnEquip");
			// With the scroll now held, the equip button asks to unseal, and yes accepts.
			answerYes();

			Assert.True(waitUntil(() => active("UI Root/UnSealProduction UI/UnSealProductionWindow")));
			lock (server.State.Sync)
			{
				// The unseal rolls BaseValue1 between 30 and 40 and uses up the scroll's stack.
				Assert.InRange(una.Item(sealedBlade.ItemNo).BaseValue1, 30, 40);
				Assert.Null(una.Stack(900001, 0));
				Assert.Equal(0, una.Gold);
			}
			// The client's copy of the blade must lose its seal flag too, not just the server's.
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
				// The box and the key are both used up, and a stack of 106005 appears in their
				// place.
				Assert.Null(tom.Stack(900028, 0));
				Assert.Null(tom.Stack(900026, 0));
				Assert.NotNull(tom.Stack(106005, 0));
			}
		}

		const string Workshop = "UI Root/ContentsShop UI";
		/// <summary>
		/// The workshop's list of items that can be picked as feed or target; slotOf is pointed at
		/// it.
		/// </summary>
		const string Materials = Workshop + "/ContentsShopMaterialWindow/Base/BasePos/Material/Content/Scroll/Wrap";

		[Fact]
		public void UpgradingFeedsAnItemAndAtTenItGoesUpAGrade()
		{
			ServerItem worn = null, material = null, topped = null;
			ServerCharacter una = toTown("upgrader", "Upa", setup: c =>
			{
				c.Gold = 10000;
				// Single runs before any give, while the character holds only its starting item;
				// that item is the equipped weapon the upgrade feeds.
				worn = c.Items.Single();
				material = give(c, 106002);
				material.Upgrade = 4;
				topped = give(c, 106001);
				topped.Upgrade = 10;
				give(c, 900003);
			});
			openInventory();
			click(Inventory + "/CharacterInfoWindow/SlotBag/WEAPON");
			click(Inventory + "/EquipItemInfoWindow/BtnUpgrade");
			reachWorkshop("UI Root/UpgradeShop UI/UpgradeShopWindow");
			const string Upgrade = "UI Root/UpgradeShop UI/UpgradeShopWindow";

			// The material, at upgrade 4, is picked as feed, and one lucky stone is added through
			// the plus and OK buttons.
			click(slotOf(material, Materials));
			click(Upgrade + "/BtnLucky");
			click("UI Root/UpgradeShop UI/LuckyStoneWindow/BtnPlus");
			click("UI Root/UpgradeShop UI/LuckyStoneWindow/BtnOK");
			Assert.Equal("1", label(Upgrade + "/LabelLuckyCount"));
			// The base value and the minimum attack are taken before the upgrade, as the baseline
			// for the raise.
			short value = worn.BaseValue1;
			CharacterStatus status = CharacterManager.Instance.m_FriendData.mStatus;
			int attack = status.FinalStatus._MinATK;
			click(Upgrade + "/BtnUpgrade");
			// The feed can lift the item more than one level, so the wait only requires at least
			// 1.
			Assert.True(waitUntil(() => InventoryManager.Instance.GetEquipItem(ItemPos.WEAPON).upgrade >= 1));
			lock (server.State.Sync)
			{
				Assert.Equal(10000 - 121, una.Gold);
				Assert.Null(una.Item(material.ItemNo));
				Assert.Null(una.Stack(900003, 0));
				// Each level gained raises the main values by ItemUpgradeData's value (a D blade of level 1: 3, 6, 9 ...);
				// the screen shows them and the character's attack follows.
				int raise = Enumerable.Range(1, worn.Upgrade).Sum(level => 3 * level);
				Assert.Equal(value + raise, worn.BaseValue1);
				Assert.Equal(worn.BaseValue1 + "~" + worn.BaseValue2, InventoryManager.Instance.GetEquipItem(ItemPos.WEAPON).GetMainOptionValueRange());
				Assert.Equal(attack + raise, status.FinalStatus._MinATK);
			}

			// The item at 10 goes up a grade: picked in the list after the fed one is put back.
			click(Upgrade + "/MainItem");
			click(slotOf(topped, Materials));
			click(Upgrade + "/BtnUpgrade");
			// The new grade's item is found as the 106002 in the client's list that is not
			// currently equipped.
			Assert.True(waitUntil(() => InventoryManager.Instance.ItemList.Exists(i => i.item_id == 106002 && !i.item_pos.IsCurEquipped)));
			DCharItem shown = InventoryManager.Instance.ItemList.Find(i => i.item_id == 106002 && !i.item_pos.IsCurEquipped);
			lock (server.State.Sync)
			{
				Assert.Null(una.Item(topped.ItemNo));
				// The second upgrade's cost comes on top of the first one's 121.
				Assert.Equal(10000 - 121 - 11 * 20 * 11, una.Gold);
				// The screen shows the new item as the server keeps it.
				ServerItem made = una.Item(shown.item_no);
				Assert.Equal((made.BaseValue1, made.BaseValue2), (shown.base_value1, shown.base_value2));
				Assert.InRange(made.BaseValue1, 20, 26);
			}
		}

		[Fact]
		public void TheStonesPreviewStopsAtUpgradeTen()
		{
			// Four stones give the worn sword at +9 some two levels of experience; the upgrade stops at +10.
			toTown("previewer", "Pia", setup: c => { c.Items.Single().Upgrade = 9; give(c, 900002, 4); });
			openInventory();
			click(Inventory + "/CharacterInfoWindow/SlotBag/WEAPON");
			click(Inventory + "/EquipItemInfoWindow/BtnUpgrade");
			reachWorkshop("UI Root/UpgradeShop UI/UpgradeShopWindow");
			click("UI Root/UpgradeShop UI/UpgradeShopTabWindow/Toggle/StoneUpgrade");
			// Four plus clicks put all four stones into the preview.
			for (int i = 0; i < 4; i++) click("UI Root/UpgradeShop UI/UpgradeShopWindow/Stone/BtnStonePlus");

			// Sixty frames let the preview label refresh before it is read.
			Engine.Step(60);
			Assert.Equal("+10", label("UI Root/UpgradeShop UI/UpgradeShopWindow/SuccessInfo/LabelIncreaseStatus"));
		}

		/// <summary>A knight's blade of grade B, unsealed.</summary>
		ServerItem blade(ServerCharacter c)
		{
			ServerItem item = give(c, 106003);
			// RollValues gives the item its values in the server state before the client loads the
			// character.
			server.State.RollValues(item);
			return item;
		}

		[Fact]
		public void DecomposingAnItemGivesSoulsOfItsGrade()
		{
			ServerItem sword = null, other = null;
			// The second item is kept for the upgrade check after the decompose.
			ServerCharacter dee = toTown("decomposer", "Dee", setup: c => { sword = blade(c); other = give(c, 106002); });
			openInventory();
			click(slotOf(sword));
			click(Inventory + "/HaveItemInfoWindow/BtnApart");
			reachWorkshop("UI Root/DecomposeShop UI/DecomposeShopWindow");

			click(slotOf(sword, Materials));
			click("UI Root/DecomposeShop UI/DecomposeShopWindow/BtnDecompose");

			Assert.True(waitUntil(() => active("UI Root/ContentsResult UI/ResultWindow")));
			lock (server.State.Sync)
			{
				Assert.Null(dee.Item(sword.ItemNo));
				// Decomposing the one blade leaves a stack of 5 souls, item 900004.
				Assert.Equal(5, dee.Stack(900004, 0).Size);
			}

			// The NPC sent for a decompose is the upgrade workshop again for the next item.
			click(Workshop + "/ContentsShopTitleWindow/BtnBack");
			openInventory();
			click(slotOf(other));
			click(Inventory + "/HaveItemInfoWindow/BtnUpgrade");
			reachWorkshop("UI Root/UpgradeShop UI/UpgradeShopWindow");
		}

		[Fact]
		public void SoulsRaiseAnOptionAndGoldChangesTheOptions()
		{
			ServerItem sword = null;
			// Options[0] set to 1 gives the blade an option to raise, and the three souls pay for
			// enchants.
			ServerCharacter ena = toTown("enchanter", "Ena", setup: c => { c.Gold = 1500; sword = blade(c); sword.Options[0] = 1; give(c, 900004, 3); });
			openInventory();
			click(slotOf(sword));
			click(Inventory + "/HaveItemInfoWindow/BtnUpgrade");
			reachWorkshop("UI Root/UpgradeShop UI/UpgradeShopWindow");
			click(Workshop + "/ContentsShopTabWindow/Toggle/Enchant");
			reachWorkshop("UI Root/EnchantShop UI/EnchantShopWindow");
			const string Enchant = "UI Root/EnchantShop UI/EnchantShopWindow";

			click(slotOf(sword, Materials));
			click(Enchant + "/Enchantor1/BtnEnchant");
			// One enchant takes the value to 1 and spends one soul, leaving 2 of the 3.
			Assert.True(waitUntil(() => label(Enchant + "/Enchantor1/LabelValue") == "1"));
			lock (server.State.Sync)
			{
				Assert.Equal(1, ena.Item(sword.ItemNo).OptionValues[0]);
				Assert.Equal(2, ena.Stack(900004, 0).Size);
			}

			// The Change tab costs gold instead of souls: 1500 drops to 500 and the option's value
			// goes back to 0.
			click("UI Root/EnchantShop UI/EnchantShopTabWindow/Toggle/Change");
			click(Enchant + "/Enchantor1/BtnEnchant");
			answerYes();
			Assert.True(waitUntil(() => SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold == 500));
			lock (server.State.Sync)
			{
				Assert.Equal(500, ena.Gold);
				Assert.Equal(0, ena.Item(sword.ItemNo).OptionValues[0]);
			}
		}

		[Fact]
		public void TwoCostumesComposeIntoOne()
		{
			ServerItem first = null, second = null;
			// Two costumes with the same id are given; one is the target and the other the
			// material.
			ServerCharacter cal = toTown("composer", "Cal", setup: c => { first = give(c, 400117); second = give(c, 400117); });
			openInventory();
			click(Inventory + "/InventoryWindow/Tabs/Costume");
			click(slotOf(first));
			click(Inventory + "/HaveItemInfoWindow/BtnUpgrade");
			reachWorkshop("UI Root/CostumeComposeShop UI/CostumeComposeShopWindow");

			click(slotOf(second, Materials));
			click("UI Root/CostumeComposeShop UI/CostumeComposeShopWindow/BtnCompose");

			Assert.True(waitUntil(() => active("UI Root/ContentsResult UI/ResultWindow")));
			lock (server.State.Sync)
			{
				Assert.Null(cal.Item(first.ItemNo));
				Assert.Null(cal.Item(second.ItemNo));
				// Both sources are gone, and the result, with the same id, sits at Pos 1.
				Assert.Equal(400117, cal.Items.Single(i => i.Pos == 1).ItemId);
			}
		}

		[Fact]
		public void FoodBoughtFromTheOfferGrowsAPetToItsTopWhereItEvolves()
		{
			ServerItem young = null;
			ServerCharacter pia = toTown("breeder", "Pia", setup: c =>
			{
				// The 2050 gold covers the food purchase and the evolution, since the gold ends at
				// 0.
				c.Gold = 2050;
				young = give(c, 290001);
				give(c, 900010);
			});
			openInventory();
			click(Inventory + "/InventoryWindow/Tabs/Pet");
			click(slotOf(young));
			click(Inventory + "/HaveItemInfoWindow/BtnUpgrade");
			reachWorkshop("UI Root/PetGrowthShop UI/PetGrowthShopWindow");
			const string Pet = "UI Root/PetGrowthShop UI/PetGrowthShopWindow";

			// Without food the quick button offers some: yes opens the consumable page's pet tab.
			click(Pet + "/PetGrowthInfo/BtnQuick");
			buyOffered("Slot", "Pet Food (S)", 900007);
			// The food bought from the offer arrives as a stack of 5.
			Assert.Equal(5, InventoryManager.Instance.GetItem(ItemPos.INVEN, 900007).size);

			// Back in the workshop the pet is picked again in its list.
			click(slotOf(young, Materials));
			click(Pet + "/PetGrowthInfo/Food01/BtnPlus");
			// Five plus clicks feed the whole stack; the pet's base_value1 reaches 10 and the food
			// stack is gone.
			for (int i = 0; i < 5; i++) click("UI Root/PetGrowthShop UI/PetFoodWindow/BtnPlus");
			click("UI Root/PetGrowthShop UI/PetFoodWindow/BtnOK");
			click(Pet + "/PetGrowthInfo/BtnGrowth");
			Assert.True(waitUntil(() => active("UI Root/ContentsResult UI/ResultWindow")));
			Assert.Equal(10, InventoryManager.Instance.GetItem(ItemPos.PET_INVEN, young.ItemNo).base_value1);
			lock (server.State.Sync) Assert.Null(pia.Stack(900007, 0));

			// At its grade's top, picked again, it evolves with the grade's stone and gold.
			click("UI Root/ContentsResult UI/ResultWindow/BtnOK");
			click(slotOf(young, Materials));
			click(Pet + "/PetEvolutionInfo/BtnEvolution");
			// Evolution replaces the pet with item 290002, consuming the young pet, the 900010
			// stone and the remaining gold.
			Assert.True(waitUntil(() => InventoryManager.Instance.PetItemList.Exists(i => i.item_id == 290002)));
			lock (server.State.Sync)
			{
				Assert.Null(pia.Item(young.ItemNo));
				Assert.Null(pia.Stack(900010, 0));
				Assert.Equal(0, pia.Gold);
			}
		}

		/// <summary>The text of the message box on top.</summary>
		string lastMessage()
		{
			string text = null;
			// The last MessageBox UI in UI Root's child order wins, whatever its buttons; the
			// result is null when there is none.
			foreach (Transform box in GameObject.Find("UI Root").transform)
			{
				if (box.name == "MessageBox UI") text = box.Find("LabelDesc").GetComponent<UILabel>().text;
			}
			return text;
		}

		[Fact]
		public void AnUpgradeWithoutTheGoldIsRefusedByTheServerAndByTheScreen()
		{
			ServerItem first = null, second = null;
			// The client learns of 200 gold at login, while the server is lowered to 100 right
			// after.
			ServerCharacter ann = toTown("pauper", "Ann", setup: c => { c.Gold = 200; first = give(c, 106001); second = give(c, 106001); });
			// The gold went elsewhere since the screen last heard of it.
			lock (server.State.Sync) ann.Gold = 100;
			openInventory();
			click(Inventory + "/CharacterInfoWindow/SlotBag/WEAPON");
			click(Inventory + "/EquipItemInfoWindow/BtnUpgrade");
			reachWorkshop("UI Root/UpgradeShop UI/UpgradeShopWindow");
			const string Upgrade = "UI Root/UpgradeShop UI/UpgradeShopWindow";

			click(slotOf(first, Materials));
			click(Upgrade + "/BtnUpgrade");
			// The client believes it has enough gold and asks the server, which refuses; no
			// BlockWindow is left up afterwards.
			Assert.True(waitUntil(() => lastMessage() == "You do not have enough gold."));
			Assert.False(active("UI Root/ContentsResult UI/BlockWindow"));
			lock (server.State.Sync)
			{
				Assert.Equal(100, ann.Gold);
				Assert.NotNull(ann.Item(first.ItemNo));
				// The worn weapon at Pos 4 stays at upgrade 0, and the material survives.
				Assert.Equal(0, ann.Items.Single(i => i.Pos == 4).Upgrade);
			}

			// Two materials cost more than the screen's gold: it offers gold instead of asking the server.
			click(slotOf(second, Materials));
			click(Upgrade + "/BtnUpgrade");
			// Read at once without waitUntil, since the refusal comes from the client's own check
			// of its 200 gold and not from a server reply.
			Assert.Equal("Not enough Gold. Go to the shop?", lastMessage());
			lock (server.State.Sync) Assert.NotNull(ann.Item(second.ItemNo));
		}

		[Fact]
		public void AFullBagKeepsTheTreasureBoxShut()
		{
			ServerItem box = null;
			// The box stack, the 900024 stack and the sword fill all 3 bag slots, so the box's
			// drop has nowhere to go.
			ServerCharacter fay = toTown("hoarder", "Fay", setup: c => { c.InventoryCount = 3; box = give(c, 900028, 2); give(c, 900024, 2); give(c, 106002); });
			openInventory();
			click(slotOf(box));
			click(Inventory + "/ConsumableItemSellWindow/Buttons/BtnEquip");
			click("UI Root/SelectKey UI/SelectKeyWindow/Grid/Key1");

			Assert.True(waitUntil(() => lastMessage() == "The bag is full."));
			lock (server.State.Sync)
			{
				// Neither stack is spent and no 240001 stack is created.
				Assert.Equal(2, fay.Stack(900028, 0).Size);
				Assert.Equal(2, fay.Stack(900024, 0).Size);
				Assert.Null(fay.Stack(240001, 0));
			}
		}
	}
}
