// Plain stand-in for the game's SmartFox server: the items of a character, for every area's handlers.
// An item's row in the item table (ItemData), the fields DCharItem reads, items given to and taken from
// a character (stacks joined, the bag's room), gifts of gold, diamonds or items, and the item changes
// a reply carries as DCharItemUpdate reads them ("0": 1 create, 2 update, 3 remove, then DCharItem's keys).
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

namespace GameServer
{
	/// <summary>An item's row of the item table.</summary>
	public class ItemRow
	{
		public const byte BAG = 0, COSTUME_BAG = 1, PET_BAG = 2, STORAGE = 3;

		private readonly Dictionary<string, string> row;

		private ItemRow(Dictionary<string, string> row)
		{
			this.row = row;
		}

		/// <summary>The row of the item, or null for an item the table lacks.</summary>
		public static ItemRow Get(int itemId)
		{
			Dictionary<string, string> row = Tables.Find("ItemData", "item_id", itemId);
			return row == null ? null : new ItemRow(row);
		}

		public int Id { get { return row.Int("item_id"); } }
		/// <summary>Items of one kind in their grades share a group.</summary>
		public int GroupId { get { return row.Int("group_id"); } }
		/// <summary>The client's ItemType key (1..9 weapons, 10 armour, 15/16 potions, 17..20 costumes, 21 pet, 25 box, 26 consumable ...).</summary>
		public int Type { get { return row.Int("item_type"); } }
		public int Job { get { return row.Int("item_job"); } }
		/// <summary>E_ItemGrade: 10 D, 20 C, 30 B, 40 A, 50 S (one less or more for minus and plus).</summary>
		public int Grade { get { return row.Int("item_grade"); } }
		/// <summary>E_ItemGradeGroup: 1 D ... 5 S, 0 for no grade.</summary>
		public int GradeGroup { get { return (Grade + 1) / 10; } }
		public int Level { get { return row.Int("level"); } }
		public int SellGold { get { return row.Int("sell_gold"); } }
		public int Value1Min { get { return row.Int("value1_min"); } }
		public int Value1Max { get { return row.Int("value1_max"); } }
		public int Value2Min { get { return row.Int("value2_min"); } }
		public int Value2Max { get { return row.Int("value2_max"); } }

		/// <summary>Potions, boxes, consumables and materials stack in one bag slot (ItemType.IsJoinable).</summary>
		public bool IsJoinable { get { return Type == 15 || Type == 16 || (Type >= 25 && Type <= 28); } }

		/// <summary>Weapons, shield, armour and accessories (ItemType.IsSoulType).</summary>
		public bool IsSoulType { get { return Type >= 1 && Type <= 14; } }

		/// <summary>Soul-type items of grade B and up come sealed (Item.IsSealType).</summary>
		public bool IsSealType { get { return IsSoulType && GradeGroup >= 3 && GradeGroup <= 5; } }

		public bool IsCostume { get { return Type >= 17 && Type <= 20; } }

		public bool IsPet { get { return Type == 21; } }

		/// <summary>The item of the same group one grade up (DCharItem.UpgradeNextGrade: D to C ... A to S), or null.</summary>
		public ItemRow NextGrade()
		{
			Dictionary<string, string> next = Tables.Rows("ItemData").Find(r => r.Int("group_id") == GroupId && r.Int("item_grade") == Grade + 10);
			return GradeGroup >= 1 && GradeGroup <= 4 && next != null ? new ItemRow(next) : null;
		}

		/// <summary>The bag an unworn item of this kind lies in: costumes and pets have their own.</summary>
		public byte BagPos { get { return IsCostume ? COSTUME_BAG : IsPet ? PET_BAG : BAG; } }

		/// <summary>Where it is worn (ItemType.mItemPos), 0 for items that are not worn.</summary>
		public byte EquipPos
		{
			get
			{
				int type = Type;
				if (type == 3) return 5;
				if (type >= 1 && type <= 9) return 4;
				if (type >= 10 && type <= 21) return (byte)(type - 4);
				return 0;
			}
		}
	}

	public partial class ServerItem
	{
		/// <summary>DCharItem "8", "9": the main values; a sealed item's first is 0, a pet's first is its level.</summary>
		public short BaseValue1;
		public short BaseValue2;
		/// <summary>DCharItem "10".."15": three options, each an ItemOptionGrantData index (0 for none) and its value.</summary>
		public readonly short[] Options = new short[3];
		public readonly short[] OptionValues = new short[3];
		/// <summary>DCharItem "16": upgrade or pet experience.</summary>
		public int ExpPoint;

		public ItemRow Row { get { return ItemRow.Get(ItemId); } }

		/// <summary>The position group (ItemPos): bag with the worn equipment, costumes, pets, storage.</summary>
		public static int Group(byte pos)
		{
			if (pos == ItemRow.COSTUME_BAG || (pos >= 13 && pos <= 16)) return ItemRow.COSTUME_BAG;
			if (pos == ItemRow.PET_BAG || pos == 17) return ItemRow.PET_BAG;
			if (pos == ItemRow.STORAGE) return ItemRow.STORAGE;
			return ItemRow.BAG;
		}

		/// <summary>Worn, not lying in a bag or the storage.</summary>
		public bool IsWorn { get { return Pos > ItemRow.STORAGE; } }
	}

	public partial class ServerState
	{
		/// <summary>The server's dice (item values, drops, upgrade luck); a test may seed it.</summary>
		public Random Random = new Random();

		/// <summary>
		/// A new item of the table, unworn in its bag: equipment with its main values rolled within the
		/// table's range (a seal-type item sealed, with none), a pet at level 1.
		/// </summary>
		public ServerItem NewItem(int itemId, short size = 1)
		{
			ItemRow row = ItemRow.Get(itemId);
			var item = new ServerItem { ItemNo = NextItemNo(), ItemId = itemId, Size = size, Pos = row == null ? ItemRow.BAG : row.BagPos };
			if (row == null) return item;
			if (row.IsPet)
			{
				item.BaseValue1 = 1;
			}
			else if (row.IsSoulType && !row.IsSealType)
			{
				RollValues(item);
			}
			return item;
		}

		/// <summary>
		/// Rolls an item's main values within its table range (unsealing does this too); the ranges
		/// overlap, so the second (the high end the client shows after "~") is rolled from the first on.
		/// </summary>
		public void RollValues(ServerItem item)
		{
			ItemRow row = item.Row;
			item.BaseValue1 = (short)Random.Next(row.Value1Min, row.Value1Max + 1);
			item.BaseValue2 = (short)Random.Next(Math.Min(Math.Max(row.Value2Min, item.BaseValue1), row.Value2Max), row.Value2Max + 1);
		}

		/// <summary>
		/// Gives a seal-type item new options at value 0 (unsealing, changing options): one for grade
		/// B, two for A, three for S, each a different row of ItemOptionGrantData.
		/// </summary>
		public void RollOptions(ServerItem item)
		{
			List<Dictionary<string, string>> grants = new List<Dictionary<string, string>>(Tables.Rows("ItemOptionGrantData"));
			int count = Math.Min(item.Row.GradeGroup - 2, grants.Count);
			for (int i = 0; i < 3; i++)
			{
				int pick = i < count ? Random.Next(grants.Count) : -1;
				item.Options[i] = pick < 0 ? (short)0 : (short)grants[pick].Int("item_option_index");
				item.OptionValues[i] = 0;
				if (pick >= 0) grants.RemoveAt(pick);
			}
		}
	}

	public partial class ServerCharacter
	{
		/// <summary>An item of the character's, lying or worn, or null.</summary>
		public ServerItem Item(long itemNo)
		{
			return Items.Find(i => i.ItemNo == itemNo);
		}

		/// <summary>The stack of an item lying at a position, or null.</summary>
		public ServerItem Stack(int itemId, byte pos)
		{
			return Items.Find(i => i.ItemId == itemId && i.Pos == pos);
		}

		/// <summary>Items lying in the bag (the worn ones take no room, as the client counts).</summary>
		public int BagCount
		{
			get { return Items.FindAll(i => i.Pos == ItemRow.BAG).Count; }
		}

		/// <summary>Whether the items fit: each one that opens a new bag slot needs a free one.</summary>
		public bool HasRoomFor(params int[] itemIds)
		{
			return HasRoomAfter(0, itemIds);
		}

		/// <summary>Whether the items fit once the given number of bag slots is freed (stacks used up on the way).</summary>
		public bool HasRoomAfter(int freedSlots, params int[] itemIds)
		{
			int slots = 0;
			var joined = new HashSet<int>();
			foreach (int itemId in itemIds)
			{
				ItemRow row = ItemRow.Get(itemId);
				if (row == null || row.BagPos != ItemRow.BAG) continue;
				if (row.IsJoinable && (Stack(itemId, ItemRow.BAG) != null || !joined.Add(itemId))) continue;
				slots++;
			}
			return BagCount - freedSlots + slots <= InventoryCount;
		}

		/// <summary>Gives an item: a stackable one joins its stack in the bag; the bag's room is the caller's check.</summary>
		public ServerItem AddItem(ServerState state, int itemId, short count, ItemChanges changes)
		{
			ItemRow row = ItemRow.Get(itemId);
			ServerItem stack = row != null && row.IsJoinable ? Stack(itemId, row.BagPos) : null;
			if (stack != null)
			{
				stack.Size += count;
				changes.Update(stack);
				return stack;
			}
			ServerItem item = state.NewItem(itemId, row != null && row.IsJoinable ? count : (short)1);
			Items.Add(item);
			changes.Create(item);
			return item;
		}

		/// <summary>Takes a count of a stack, the whole item when none is left.</summary>
		public void TakeItem(ServerItem item, short count, ItemChanges changes)
		{
			item.Size -= count;
			if (item.Size > 0)
			{
				changes.Update(item);
				return;
			}
			Items.Remove(item);
			changes.Remove(item);
		}

		/// <summary>
		/// Gives a gift of a reward table's row as DGiftObject reads it (E_GiftType): an item (gift its
		/// code, count of it), or gold, diamonds, friend points or action points (gift the amount).
		/// </summary>
		public void Give(ServerState state, Account account, int giftType, int gift, int count, ItemChanges changes)
		{
			switch (giftType)
			{
				case 1: AddItem(state, gift, (short)count, changes); break;
				case 2: Gold += gift; break;
				case 3: account.Dia += gift; break;
				case 4: account.FriendPoint += gift; break;
				case 6: ActionPoint += gift; break;
			}
		}
	}

	/// <summary>The item changes of one reply, each as the item stood when it changed.</summary>
	public class ItemChanges
	{
		public const byte CREATE = 1, UPDATE = 2, REMOVE = 3;

		private readonly ServerCharacter character;
		private readonly SFSArray array = SFSArray.NewInstance();

		public ItemChanges(ServerCharacter character)
		{
			this.character = character;
		}

		public void Create(ServerItem item) { array.AddSFSObject(Handlers.ItemObject(character, item, CREATE)); }
		public void Update(ServerItem item) { array.AddSFSObject(Handlers.ItemObject(character, item, UPDATE)); }
		public void Remove(ServerItem item) { array.AddSFSObject(Handlers.ItemObject(character, item, REMOVE)); }

		public SFSArray ToArray()
		{
			return array;
		}
	}

	public partial class Handlers
	{
		/// <summary>ResultCode keys of the item replies.</summary>
		public const byte NOT_ENOUGHT_GOLD = 12;
		public const byte INVEN_STORAGE_IS_FULL = 14;
		public const byte INVEN_IS_MAX_SIZE = 15;
		public const byte STORAGE_IS_MAX_SIZE = 16;
		public const byte NOT_ENOUGHT_COUNT = 19;

		/// <summary>An item as DCharItem reads it ("1".."16"), with "0" the change (DCharItemUpdate) unless 0.</summary>
		public static SFSObject ItemObject(ServerCharacter c, ServerItem item, byte change = 0)
		{
			SFSObject o = SFSObject.NewInstance();
			if (change != 0) o.PutByte("0", change);
			o.PutInt("1", c.Id);
			o.PutInt("2", c.UserId);
			o.PutLong("3", item.ItemNo);
			o.PutInt("4", item.ItemId);
			o.PutShort("5", item.Size);
			o.PutByte("6", item.Upgrade);
			o.PutByte("7", item.Pos);
			o.PutShort("8", item.BaseValue1);
			o.PutShort("9", item.BaseValue2);
			for (int i = 0; i < 3; i++)
			{
				o.PutShort((10 + i * 2).ToString(), item.Options[i]);
				o.PutShort((11 + i * 2).ToString(), item.OptionValues[i]);
			}
			o.PutInt("16", item.ExpPoint);
			return o;
		}

		/// <summary>
		/// What the character got, as CharUpdateData reads it: "1" the item changes, "2" gold, "3"
		/// diamonds (the totals now).
		/// </summary>
		public static SFSObject CharUpdate(ServerCharacter character, Account account, ItemChanges changes)
		{
			SFSObject o = SFSObject.NewInstance();
			o.PutSFSArray("1", changes.ToArray());
			o.PutInt("2", character.Gold);
			o.PutInt("3", account.Dia);
			return o;
		}
	}
}
