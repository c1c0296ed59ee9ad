// Plain stand-in for the game's SmartFox server: the workshop's handlers (upgrade and grade-up,
// decompose, soul enchant and option change, costume compose, pet growth and evolution). The costs,
// experience and rewards follow the settings of BasisData/BasisDetailData the client shows (the same
// sums as UpgradeShopWindow, PetGrowthShopWindow), item kinds and grades the item table, an upgrade's
// gain in main values ItemUpgradeData.
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

namespace GameServer
{
	public partial class Handlers
	{
		public const string ITEM_UPGRADE = "62";
		public const string ITEM_UPGRADE_NEXT = "63";
		public const string ITEM_SOUL_GRANT = "88";
		public const string ITEM_COSTUME_COMBINE = "105";
		public const string ITEM_DISMANTLE = "106";
		public const string PET_GROWTH = "190";
		public const string PET_UPGRADE = "191";
		public const string ITEM_CHANGE_OPTION = "283";

		/// <summary>BasisData ids the workshop reads (the ones with details by grade group).</summary>
		public const int ITEM_UPGRADE_GRADE_FACTOR = 27, ITEM_DISMANTLE_SOUL_REWARD = 28, PET_GRADE_EXPPOINT = 30, PET_UPGRADE_GOLD = 31,
			ITEM_GRADEGROUP_GOLD_FACTOR = 54, ITEM_UPGRADE_EXP_STONE_GOLD = 55, ITEM_UPGRADE_STUFF_FACTOR = 56, ITEM_OPTION_INIT_GOLD = 63;

		/// <summary>E_BasisItem numbers of the workshop's materials.</summary>
		public const int UPGRADE_EXP_STONE = 2, UPGRADE_LUCKY_STONE = 3, SOUL_B = 4, PET_FOOD_S = 7, PET_UPGRADE_STONE_D = 10,
			COSTUME_SHAPE_FIX_SCROLL = 14, COSTUME_OPTION_FIX_SCROLL = 15, COSTUME_GRADE_FIX_SCROLL = 16;

		/// <summary>The most an item is upgraded; twenty stones fill it from nothing; a luck stone adds this much big-success chance.</summary>
		public const int MAX_UPGRADE = 10, MAX_STONE_COUNT = 20, LUCKY_VALUE = 20;

		private void registerWorkshop()
		{
			Set(ITEM_UPGRADE, ItemUpgrade);
			Set(ITEM_UPGRADE_NEXT, ItemUpgradeNext);
			Set(ITEM_DISMANTLE, ItemDismantle);
			Set(ITEM_SOUL_GRANT, ItemSoulGrant);
			Set(ITEM_CHANGE_OPTION, ItemChangeOption);
			Set(ITEM_COSTUME_COMBINE, ItemCostumeCombine);
			Set(PET_GROWTH, PetGrowth);
			Set(PET_UPGRADE, PetUpgrade);
		}

		/// <summary>A success reply with the gold now under "1" and the item changes under "2".</summary>
		private static SFSObject goldReply(ServerCharacter character, ItemChanges changes)
		{
			SFSObject reply = Success();
			reply.PutInt("1", character.Gold);
			reply.PutSFSArray("2", changes.ToArray());
			return reply;
		}

		/// <summary>
		/// An item becomes a new one of the table (one grade up), lying or worn where the old one was;
		/// with roll its main values are rolled (a seal-type one unsealed) before the change is kept.
		/// </summary>
		private ServerItem replace(ServerCharacter character, ServerItem old, ItemRow next, ItemChanges changes, bool roll = false)
		{
			character.Items.Remove(old);
			changes.Remove(old);
			ServerItem made = state.NewItem(next.Id);
			if (roll) state.RollValues(made);
			made.Pos = old.Pos;
			character.Items.Add(made);
			changes.Create(made);
			return made;
		}

		/// <summary>The gold one material costs to feed an item: (level + 10) times its grade's gold factor.</summary>
		private static int goldPerMaterial(ItemRow row)
		{
			return (row.Level + 10) * Tables.Basis(ITEM_GRADEGROUP_GOLD_FACTOR, row.GradeGroup);
		}

		private static int levelSteps(ItemRow row)
		{
			return (int)Math.Ceiling(row.Level / 5.0);
		}

		/// <summary>ItemUpgradeData's value of an upgrade level for the item's kind, level and grade group (ItemDataManager.GetUpgradeValue); 0 without a row.</summary>
		private static short upgradeValue(ItemRow row, int upgrade)
		{
			Dictionary<string, string> values = Tables.Rows("ItemUpgradeData").Find(r => r.Int("item_option_pos") == row.EquipPos - 3 && r.Int("item_level") == row.Level && r.Int("item_grade_group") == row.GradeGroup);
			return (short)(values == null ? 0 : values.Int("upgrade" + upgrade));
		}

		/// <summary>Whether an item takes upgrades: a weapon or armour, grades D to A always, S and H up to 10 (DCharItem.IsUpgradable).</summary>
		private static bool isUpgradable(ServerItem item)
		{
			ItemRow row = item.Row;
			bool kind = row.EquipPos == 4 || row.EquipPos == 6;
			return kind && !(row.IsSealType && item.BaseValue1 == 0) && (row.GradeGroup >= 1 && row.GradeGroup <= 4 || (row.GradeGroup >= 5 && item.Upgrade < MAX_UPGRADE));
		}

		/// <summary>
		/// Request "1" the item, "2" the items fed to it, "3" experience stones, "4" luck stones. Each
		/// material and stone costs gold (NOT_ENOUGHT_GOLD without it) and gives experience; with the
		/// big-success chance (luck stones, materials of the same kind or job) the experience doubles.
		/// Experience past a level's need raises the upgrade, up to 10, and each level gained the main
		/// values by its upgrade value (what the client's preview adds). Reply "1" gold, "2" the
		/// changes, "3" 1 for a big success.
		/// </summary>
		public ISFSObject ItemUpgrade(Session session, ISFSObject request)
		{
			ServerCharacter character = session.Account.Playing;
			ServerItem main = requestedItem(character, request, "1");
			if (main == null || main.Row == null || !isUpgradable(main) || main.Upgrade >= MAX_UPGRADE) return Fail();
			ItemRow row = main.Row;
			var materials = new List<ServerItem>();
			foreach (long itemNo in request.GetLongArray("2"))
			{
				ServerItem material = character.Item(itemNo);
				if (material == null || material == main || material.IsWorn || !material.Row.IsSoulType) return Fail();
				materials.Add(material);
			}
			int stones = request.GetByte("3"), lucky = request.GetByte("4");
			ServerItem stoneStack = character.Stack(BasisItem(UPGRADE_EXP_STONE), ItemRow.BAG);
			ServerItem luckyStack = character.Stack(BasisItem(UPGRADE_LUCKY_STONE), ItemRow.BAG);
			if ((stones > 0 && (stoneStack == null || stoneStack.Size < stones)) || (lucky > 0 && (luckyStack == null || luckyStack.Size < lucky))) return Result(NOT_ENOUGHT_COUNT);
			if (materials.Count == 0 && stones == 0) return Fail();
			int cost = goldPerMaterial(row) * materials.Count + Tables.Basis(ITEM_UPGRADE_EXP_STONE_GOLD) * stones;
			if (character.Gold < cost) return Result(NOT_ENOUGHT_GOLD);

			int need = Tables.Basis(ITEM_UPGRADE_GRADE_FACTOR, row.GradeGroup) * levelSteps(row);
			int gain = (int)Math.Ceiling(need * MAX_UPGRADE / (double)MAX_STONE_COUNT) * stones;
			int bigRate = lucky * LUCKY_VALUE;
			foreach (ServerItem material in materials)
			{
				ItemRow m = material.Row;
				gain += Tables.Basis(ITEM_UPGRADE_STUFF_FACTOR, m.GradeGroup) * levelSteps(m) * (1 + material.Upgrade);
				bigRate += m.Type == row.Type ? 5 : m.Job == row.Job ? 2 : 0;
			}
			bool big = state.Random.Next(100) < Math.Min(bigRate, 100);
			if (big) gain *= 2;

			var changes = new ItemChanges(character);
			character.Gold -= cost;
			foreach (ServerItem material in materials)
			{
				character.Items.Remove(material);
				changes.Remove(material);
			}
			if (stones > 0) character.TakeItem(stoneStack, (short)stones, changes);
			if (lucky > 0) character.TakeItem(luckyStack, (short)lucky, changes);
			main.ExpPoint += gain;
			while (main.Upgrade < MAX_UPGRADE && need > 0 && main.ExpPoint >= need)
			{
				main.ExpPoint -= need;
				main.Upgrade++;
				short raise = upgradeValue(row, main.Upgrade);
				main.BaseValue1 += raise;
				main.BaseValue2 += raise;
			}
			if (main.Upgrade >= MAX_UPGRADE) main.ExpPoint = 0;
			// Each upgrade made counts for the upgrade achievement.
			Progress(session, c => c.ItemUpgrades++);
			changes.Update(main);
			SFSObject reply = goldReply(character, changes);
			reply.PutByte("3", big ? (byte)1 : (byte)0);
			return reply;
		}

		/// <summary>
		/// Request "1" an item at upgrade 10 of grade D to A: it becomes the item of its group one
		/// grade up, at upgrade 0, worn where it was worn, for twenty times a material's gold
		/// (NOT_ENOUGHT_GOLD without it). Reply "1" gold, "2" the changes.
		/// </summary>
		public ISFSObject ItemUpgradeNext(Session session, ISFSObject request)
		{
			ServerCharacter character = session.Account.Playing;
			ServerItem main = requestedItem(character, request, "1");
			ItemRow next = main == null || main.Row == null ? null : main.Row.NextGrade();
			if (next == null || main.Upgrade != MAX_UPGRADE || !isUpgradable(main)) return Fail();
			int cost = goldPerMaterial(main.Row) * LUCKY_VALUE;
			if (character.Gold < cost) return Result(NOT_ENOUGHT_GOLD);
			character.Gold -= cost;
			var changes = new ItemChanges(character);
			replace(character, main, next, changes, true);
			return goldReply(character, changes);
		}

		/// <summary>
		/// Request "1" unworn equipment of grade B, A or S: each gives the set number of souls of its
		/// grade. INVEN_STORAGE_IS_FULL when a new kind of soul has no room. Reply "1" the changes.
		/// </summary>
		public ISFSObject ItemDismantle(Session session, ISFSObject request)
		{
			Account account = session.Account;
			ServerCharacter character = account.Playing;
			if (character == null) return Fail();
			var items = new List<ServerItem>();
			var souls = new List<int>();
			foreach (long itemNo in request.GetLongArray("1"))
			{
				ServerItem item = character.Item(itemNo);
				if (item == null || item.IsWorn || !item.Row.IsSealType || item.BaseValue1 == 0) return Fail();
				items.Add(item);
				souls.Add(BasisItem(SOUL_B + item.Row.GradeGroup - 3));
			}
			if (items.Count == 0) return Fail();
			if (!character.HasRoomFor(souls.ToArray())) return Result(INVEN_STORAGE_IS_FULL);
			var changes = new ItemChanges(character);
			for (int i = 0; i < items.Count; i++)
			{
				character.Items.Remove(items[i]);
				changes.Remove(items[i]);
				character.AddItem(state, souls[i], (short)Tables.Basis(ITEM_DISMANTLE_SOUL_REWARD), changes);
			}
			return changesReply(changes);
		}

		/// <summary>
		/// Request "1" the item, "2" the option (1 to 3), "3" the souls used: the option's row
		/// (ItemOptionGrantData) says how many souls a step takes and its most; each step raises the
		/// option by one. NOT_ENOUGHT_COUNT without the souls of the item's grade. Reply "1" the changes.
		/// </summary>
		public ISFSObject ItemSoulGrant(Session session, ISFSObject request)
		{
			ServerCharacter character = session.Account.Playing;
			ServerItem item = requestedItem(character, request, "1");
			int slot = request.GetByte("2") - 1;
			if (item == null || !item.Row.IsSealType || item.BaseValue1 == 0 || slot < 0 || slot > 2 || item.Options[slot] == 0) return Fail();
			Dictionary<string, string> grant = Tables.Find("ItemOptionGrantData", "item_option_index", item.Options[slot]);
			short count = request.GetShort("3");
			if (grant == null || count != grant.Int("soul_count") || item.OptionValues[slot] >= grant.Int("soul_value")) return Fail();
			ServerItem souls = character.Stack(BasisItem(SOUL_B + item.Row.GradeGroup - 3), ItemRow.BAG);
			if (souls == null || souls.Size < count) return Result(NOT_ENOUGHT_COUNT);
			var changes = new ItemChanges(character);
			character.TakeItem(souls, count, changes);
			item.OptionValues[slot]++;
			changes.Update(item);
			return changesReply(changes);
		}

		/// <summary>
		/// Request "1" the item: its options are drawn again (at 0) for the set gold
		/// (NOT_ENOUGHT_GOLD without it). Reply "1" gold, "2" the changes.
		/// </summary>
		public ISFSObject ItemChangeOption(Session session, ISFSObject request)
		{
			ServerCharacter character = session.Account.Playing;
			ServerItem item = requestedItem(character, request, "1");
			if (item == null || !item.Row.IsSealType || item.BaseValue1 == 0) return Fail();
			int cost = Tables.Basis(ITEM_OPTION_INIT_GOLD);
			if (character.Gold < cost) return Result(NOT_ENOUGHT_GOLD);
			character.Gold -= cost;
			state.RollOptions(item);
			var changes = new ItemChanges(character);
			changes.Update(item);
			return goldReply(character, changes);
		}

		/// <summary>
		/// Request "1" and "2" two unworn costumes, "3".."5" scrolls that keep the first one's look,
		/// add an option, keep its grade. Both make one new costume of the first one's part: its look
		/// with the look scroll, else any costume of that part for the character's gender; with the
		/// option scroll it has an option. Reply "1" the changes.
		/// </summary>
		public ISFSObject ItemCostumeCombine(Session session, ISFSObject request)
		{
			ServerCharacter character = session.Account.Playing;
			ServerItem main = requestedItem(character, request, "1");
			ServerItem sub = requestedItem(character, request, "2");
			if (main == null || sub == null || main == sub || main.Pos != ItemRow.COSTUME_BAG || sub.Pos != ItemRow.COSTUME_BAG) return Fail();
			var scrolls = new List<ServerItem>();
			int[] kinds = { COSTUME_SHAPE_FIX_SCROLL, COSTUME_OPTION_FIX_SCROLL, COSTUME_GRADE_FIX_SCROLL };
			for (int i = 0; i < kinds.Length; i++)
			{
				string key = (3 + i).ToString();
				ServerItem scroll = request.ContainsKey(key) ? character.Item(request.GetLong(key)) : null;
				if (request.ContainsKey(key) && (scroll == null || scroll.ItemId != BasisItem(kinds[i]))) return Fail();
				scrolls.Add(scroll);
			}
			int look = main.ItemId;
			if (scrolls[0] == null)
			{
				List<Dictionary<string, string>> part = Tables.Rows("ItemData").FindAll(r => r.Int("item_type") == main.Row.Type && (r.Int("item_gender") == 0 || r.Int("item_gender") == character.Gender));
				look = part[state.Random.Next(part.Count)].Int("item_id");
			}
			var changes = new ItemChanges(character);
			foreach (ServerItem used in new[] { main, sub })
			{
				character.Items.Remove(used);
				changes.Remove(used);
			}
			foreach (ServerItem scroll in scrolls)
			{
				if (scroll != null) character.TakeItem(scroll, 1, changes);
			}
			ServerItem made = state.NewItem(look);
			if (scrolls[1] != null)
			{
				List<Dictionary<string, string>> grants = Tables.Rows("ItemOptionGrantData");
				made.Options[0] = (short)grants[state.Random.Next(grants.Count)].Int("item_option_index");
			}
			character.Items.Add(made);
			changes.Create(made);
			return changesReply(changes);
		}

		/// <summary>The most level of a pet of a grade group: 10 for D, 5 more each group up (DCharItem.GetPetMaxLevel).</summary>
		private static int petMaxLevel(ItemRow row)
		{
			return row.GradeGroup >= 1 && row.GradeGroup <= 5 ? 5 + row.GradeGroup * 5 : 0;
		}

		/// <summary>The experience a pet's level needs: three times the player's at that level (StatusDataManager.GetPetNeedExp).</summary>
		private static int petNeedExp(ServerCharacter character, int level)
		{
			return Tables.Rows("CharStatusData").Find(r => r.Int("job") == character.Job && r.Int("level") == level).Int("exppoint") * 3;
		}

		/// <summary>
		/// Request "1" the pet, "2" pets fed to it (none from the workshop), "3".."5" small, medium and
		/// large food, "6" luck stones: each food gives its size (1, 2, 3) times the pet's grade's
		/// experience; with the luck stones' chance it doubles. NOT_ENOUGHT_COUNT without the food.
		/// Reply "1" the changes, "2" the pet again when it rose a level.
		/// </summary>
		public ISFSObject PetGrowth(Session session, ISFSObject request)
		{
			ServerCharacter character = session.Account.Playing;
			ServerItem pet = requestedItem(character, request, "1");
			if (pet == null || !pet.Row.IsPet || pet.BaseValue1 >= petMaxLevel(pet.Row)) return Fail();
			var foods = new List<(ServerItem stack, short count)>();
			int gain = 0;
			for (int i = 0; i < 3; i++)
			{
				short count = request.GetShort((3 + i).ToString());
				if (count <= 0) continue;
				ServerItem stack = character.Stack(BasisItem(PET_FOOD_S + i), ItemRow.BAG);
				if (stack == null || stack.Size < count) return Result(NOT_ENOUGHT_COUNT);
				foods.Add((stack, count));
				gain += (i + 1) * count * Tables.Basis(PET_GRADE_EXPPOINT, pet.Row.GradeGroup);
			}
			int lucky = request.GetByte("6");
			ServerItem luckyStack = character.Stack(BasisItem(UPGRADE_LUCKY_STONE), ItemRow.BAG);
			if (lucky > 0 && (luckyStack == null || luckyStack.Size < lucky)) return Result(NOT_ENOUGHT_COUNT);
			if (foods.Count == 0) return Fail();
			if (state.Random.Next(100) < Math.Min(lucky * LUCKY_VALUE, 100)) gain *= 2;

			var changes = new ItemChanges(character);
			foreach (var food in foods) character.TakeItem(food.stack, food.count, changes);
			if (lucky > 0) character.TakeItem(luckyStack, (short)lucky, changes);
			int level = pet.BaseValue1;
			pet.ExpPoint += gain;
			for (int need = petNeedExp(character, pet.BaseValue1); pet.BaseValue1 < petMaxLevel(pet.Row) && need > 0 && pet.ExpPoint >= need; need = petNeedExp(character, pet.BaseValue1))
			{
				pet.ExpPoint -= need;
				pet.BaseValue1++;
			}
			changes.Update(pet);
			SFSObject reply = Success();
			reply.PutSFSArray("1", changes.ToArray());
			if (pet.BaseValue1 > level) reply.PutSFSObject("2", ItemObject(character, pet));
			return reply;
		}

		/// <summary>
		/// Request "1" a pet at its grade's most level (D to A): with its grade's evolution stone and
		/// gold (NOT_ENOUGHT_COUNT, NOT_ENOUGHT_GOLD) it becomes the pet of its group one grade up, at
		/// level 1, worn where it was worn. Reply "1" what the character got (CharUpdateData).
		/// </summary>
		public ISFSObject PetUpgrade(Session session, ISFSObject request)
		{
			Account account = session.Account;
			ServerCharacter character = account.Playing;
			ServerItem pet = requestedItem(character, request, "1");
			ItemRow next = pet == null || !pet.Row.IsPet ? null : pet.Row.NextGrade();
			if (next == null || pet.BaseValue1 != petMaxLevel(pet.Row)) return Fail();
			ServerItem stone = character.Stack(BasisItem(PET_UPGRADE_STONE_D + pet.Row.GradeGroup - 1), ItemRow.BAG);
			if (stone == null) return Result(NOT_ENOUGHT_COUNT);
			int cost = Tables.Basis(PET_UPGRADE_GOLD, pet.Row.GradeGroup);
			if (character.Gold < cost) return Result(NOT_ENOUGHT_GOLD);
			character.Gold -= cost;
			var changes = new ItemChanges(character);
			character.TakeItem(stone, 1, changes);
			replace(character, pet, next, changes);
			SFSObject reply = Success();
			reply.PutSFSObject("1", CharUpdate(character, account, changes));
			return reply;
		}
	}
}
