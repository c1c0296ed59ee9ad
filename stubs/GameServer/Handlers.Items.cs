// Plain stand-in for the game's SmartFox server: the inventory's handlers (storage, moving and wearing
// items, selling, bag and storage expansion, unsealing, treasure boxes). The account keeps its storage;
// the character its bag, worn items and gold. Prices, room and drops come from the shipped tables
// (ItemData, BasisData, BoxDropData); the replies carry the item changes as the client's handlers read them.
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;

namespace GameServer
{
	public partial class Account
	{
		/// <summary>The account's storage (USER_STORAGE_ITEMS), shared by its characters; its slots are StorageCount.</summary>
		public readonly List<ServerItem> Storage = new List<ServerItem>();
	}

	public partial class ServerCharacter
	{
		/// <summary>When the next bag slot opens for free (milliseconds since 1970, UTC); before it, diamonds open it.</summary>
		public long InvenExpandAt;

		/// <summary>Milliseconds until the next bag slot opens for free, 0 when it is free now.</summary>
		public int InvenRemainMillis(long now)
		{
			return (int)Math.Max(0, InvenExpandAt - now);
		}
	}

	public partial class Handlers
	{
		public const string USER_STORAGE_ITEMS = "18";
		public const string ITEM_MOVE = "20";
		public const string ITEM_SELL = "21";
		public const string ITEM_SEAL_OFF = "22";
		public const string TREASURE_BOX_OPEN = "26";
		public const string INVEN_EXPAND = "108";
		public const string STORAGE_EXPAND = "109";

		/// <summary>BasisData ids the inventory reads.</summary>
		public const int STORAGE_DEFAULT_SLOT = 33, STORAGE_MAX_SLOT = 34, STORAGE_EXPAND_DIA = 35, INVEN_MAX_SLOT = 37,
			INVEN_EXPAND_DIA = 38, INVEN_EXPAND_MILLISEC = 39, UNSEALED_ITEM_SELL_GOLD = 46;

		/// <summary>Items of E_BasisItem, BasisDetailData id 1 by its number: the scroll that unseals, the treasure box.</summary>
		public static int BasisItem(int basisItem)
		{
			return Tables.Basis(1, basisItem);
		}

		public const int SEAL_OFF_SCROLL = 1, TREASURE_BOX = 28;

		private void registerItems()
		{
			Set(USER_STORAGE_ITEMS, UserStorageItems);
			Set(ITEM_MOVE, ItemMove);
			Set(ITEM_SELL, ItemSell);
			Set(ITEM_SEAL_OFF, ItemSealOff);
			Set(TREASURE_BOX_OPEN, TreasureBoxOpen);
			Set(INVEN_EXPAND, InvenExpand);
			Set(STORAGE_EXPAND, StorageExpand);
		}

		/// <summary>The character's item whose number the request gives under the key, or null.</summary>
		private static ServerItem requestedItem(ServerCharacter character, ISFSObject request, string key)
		{
			return character == null ? null : character.Item(request.GetLong(key));
		}

		/// <summary>A success reply with the item changes under "1".</summary>
		private static SFSObject changesReply(ItemChanges changes)
		{
			SFSObject reply = Success();
			reply.PutSFSArray("1", changes.ToArray());
			return reply;
		}

		/// <summary>Reply "1": the items in the account's storage.</summary>
		public ISFSObject UserStorageItems(Session session, ISFSObject request)
		{
			ServerCharacter character = session.Account.Playing;
			if (character == null) return Fail();
			SFSArray items = SFSArray.NewInstance();
			foreach (ServerItem item in session.Account.Storage) items.AddSFSObject(ItemObject(character, item));
			SFSObject reply = Success();
			reply.PutSFSArray("1", items);
			return reply;
		}

		/// <summary>
		/// Request "1" from, "2" to (ItemPos keys), "3" item number, "4" count. Wearing puts the worn
		/// item of that place back in its bag; into the storage or back a count of a stack moves,
		/// joining a stack there. Refused (INVEN_STORAGE_IS_FULL) when the bag or storage has no
		/// room. Reply "1" the changes where the item was (an item taken off first), "2" where it went.
		/// </summary>
		public ISFSObject ItemMove(Session session, ISFSObject request)
		{
			Account account = session.Account;
			ServerCharacter character = account.Playing;
			if (character == null) return Fail();
			byte from = request.GetByte("1"), to = request.GetByte("2");
			short size = request.GetShort("4");
			List<ServerItem> source = from == ItemRow.STORAGE ? account.Storage : character.Items;
			ServerItem item = source.Find(i => i.ItemNo == request.GetLong("3"));
			if (item == null || item.Pos != from || item.Row == null || size <= 0 || size > item.Size) return Fail();
			var fromChanges = new ItemChanges(character);
			var toChanges = new ItemChanges(character);
			if (from == ItemRow.STORAGE || to == ItemRow.STORAGE)
			{
				if (to != ItemRow.STORAGE && to != ItemRow.BAG) return Fail();
				List<ServerItem> target = to == ItemRow.STORAGE ? account.Storage : character.Items;
				ServerItem stack = item.Row.IsJoinable ? target.Find(i => i.ItemId == item.ItemId && i.Pos == to) : null;
				bool full = to == ItemRow.STORAGE ? account.Storage.Count >= account.StorageCount : character.BagCount >= character.InventoryCount;
				if (stack == null && full) return Result(INVEN_STORAGE_IS_FULL);
				ServerItem moved = size == item.Size ? item : copy(state, item, size);
				if (moved == item)
				{
					source.Remove(item);
					fromChanges.Remove(item);
				}
				else
				{
					item.Size -= size;
					fromChanges.Update(item);
				}
				if (stack != null)
				{
					stack.Size += size;
					toChanges.Update(stack);
				}
				else
				{
					moved.Pos = to;
					target.Add(moved);
					toChanges.Create(moved);
				}
			}
			else if (to > ItemRow.STORAGE)
			{
				// Wearing: only where the item is worn, and from its own bag.
				if (to != item.Row.EquipPos || ServerItem.Group(from) != ServerItem.Group(to)) return Fail();
				ServerItem worn = character.Items.Find(i => i.Pos == to);
				if (worn != null)
				{
					worn.Pos = worn.Row.BagPos;
					fromChanges.Update(worn);
				}
				item.Pos = to;
				toChanges.Update(item);
			}
			else
			{
				// Taking off: back into its bag, which needs room.
				if (!item.IsWorn || to != item.Row.BagPos) return Fail();
				if (to == ItemRow.BAG && character.BagCount >= character.InventoryCount) return Result(INVEN_STORAGE_IS_FULL);
				item.Pos = to;
				toChanges.Update(item);
			}
			if (from > ItemRow.STORAGE || to > ItemRow.STORAGE) TownLooksChanged(session);
			SFSObject reply = Success();
			reply.PutSFSArray("1", fromChanges.ToArray());
			reply.PutSFSArray("2", toChanges.ToArray());
			return reply;
		}

		/// <summary>A new item of the same kind and values, with a count of the old one's stack.</summary>
		private static ServerItem copy(ServerState state, ServerItem item, short size)
		{
			ServerItem copy = state.NewItem(item.ItemId, size);
			copy.Upgrade = item.Upgrade;
			copy.BaseValue1 = item.BaseValue1;
			copy.BaseValue2 = item.BaseValue2;
			return copy;
		}

		/// <summary>
		/// Request "1" where the items lie (bag or storage), "2" their numbers, "3" the count of a single
		/// stack to sell. Each sells for the item table's price (a sealed one for the set price). Reply
		/// "1" the gold now, "2" the bag's changes, "3" the storage's.
		/// </summary>
		public ISFSObject ItemSell(Session session, ISFSObject request)
		{
			Account account = session.Account;
			ServerCharacter character = account.Playing;
			if (character == null) return Fail();
			bool storage = request.GetByte("1") == ItemRow.STORAGE;
			List<ServerItem> source = storage ? account.Storage : character.Items;
			long[] itemNos = request.GetLongArray("2");
			var items = new List<ServerItem>();
			foreach (long itemNo in itemNos)
			{
				ServerItem item = source.Find(i => i.ItemNo == itemNo);
				if (item == null || item.Row == null || sellGold(item) <= 0) return Fail();
				items.Add(item);
			}
			short count = itemNos.Length == 1 ? request.GetShort("3") : (short)0;
			if (items.Count == 0 || (itemNos.Length == 1 && (count <= 0 || count > items[0].Size))) return Fail();
			var changes = new ItemChanges(character);
			foreach (ServerItem item in items)
			{
				short sold = count > 0 ? count : item.Size;
				character.Gold += sellGold(item) * sold;
				item.Size -= sold;
				if (item.Size > 0)
				{
					changes.Update(item);
				}
				else
				{
					source.Remove(item);
					changes.Remove(item);
				}
			}
			SFSObject reply = Success();
			reply.PutInt("1", character.Gold);
			reply.PutSFSArray(storage ? "3" : "2", changes.ToArray());
			return reply;
		}

		private static int sellGold(ServerItem item)
		{
			return item.Row.IsSealType && item.BaseValue1 == 0 ? Tables.Basis(UNSEALED_ITEM_SELL_GOLD) : item.Row.SellGold;
		}

		/// <summary>
		/// Request "1" item number, "2" item id of a sealed item: a scroll that unseals is used up and
		/// the item gets its values. NOT_ENOUGHT_COUNT without a scroll. Reply "1" the changes.
		/// </summary>
		public ISFSObject ItemSealOff(Session session, ISFSObject request)
		{
			ServerCharacter character = session.Account.Playing;
			ServerItem item = requestedItem(character, request, "1");
			if (item == null || item.ItemId != request.GetInt("2") || !item.Row.IsSealType || item.BaseValue1 != 0) return Fail();
			ServerItem scroll = character.Stack(BasisItem(SEAL_OFF_SCROLL), ItemRow.BAG);
			if (scroll == null) return Result(NOT_ENOUGHT_COUNT);
			var changes = new ItemChanges(character);
			character.TakeItem(scroll, 1, changes);
			state.RollValues(item);
			state.RollOptions(item);
			changes.Update(item);
			return changesReply(changes);
		}

		/// <summary>
		/// Request "1" the number of the key: a treasure box and the key are used up and one of the
		/// key's drops (BoxDropData) is given. NOT_ENOUGHT_COUNT without a box, INVEN_STORAGE_IS_FULL
		/// when a dropped item has no room. Reply "1" what the character got (CharUpdateData), "2" the
		/// gift (DGiftObject).
		/// </summary>
		public ISFSObject TreasureBoxOpen(Session session, ISFSObject request)
		{
			Account account = session.Account;
			ServerCharacter character = account.Playing;
			ServerItem key = requestedItem(character, request, "1");
			List<Dictionary<string, string>> drops = key == null ? null : Tables.Where("BoxDropData", "item_id", key.ItemId);
			if (drops == null || drops.Count == 0) return Fail();
			ServerItem box = character.Stack(BasisItem(TREASURE_BOX), ItemRow.BAG);
			if (box == null) return Result(NOT_ENOUGHT_COUNT);
			Dictionary<string, string> drop = drops[state.Random.Next(drops.Count)];
			int freed = (box.Size == 1 ? 1 : 0) + (key.Size == 1 ? 1 : 0);
			if (drop.Int("gift_type") == 1 && !character.HasRoomAfter(freed, drop.Int("gift"))) return Result(INVEN_STORAGE_IS_FULL);
			var changes = new ItemChanges(character);
			character.TakeItem(box, 1, changes);
			character.TakeItem(key, 1, changes);
			character.Give(state, account, drop.Int("gift_type"), drop.Int("gift"), drop.Int("item_count"), changes);
			SFSObject gift = SFSObject.NewInstance();
			gift.PutByte("1", (byte)drop.Int("gift_type"));
			gift.PutInt("2", drop.Int("gift"));
			gift.PutByte("3", (byte)drop.Int("gift_option"));
			gift.PutShort("4", (short)drop.Int("item_count"));
			SFSArray gifts = SFSArray.NewInstance();
			gifts.AddSFSObject(gift);
			SFSObject reply = Success();
			reply.PutSFSObject("1", CharUpdate(character, account, changes));
			reply.PutSFSArray("2", gifts);
			return reply;
		}

		/// <summary>
		/// Request "1" 0 (free, once the wait is over) or 1 (diamonds for each started wait left): one
		/// more bag slot, the next after the set wait. INVEN_IS_MAX_SIZE at the most slots,
		/// NOT_ENOUGHT_CASH without the diamonds. Reply "1" the slots, "2" the wait left, "3" diamonds.
		/// </summary>
		public ISFSObject InvenExpand(Session session, ISFSObject request)
		{
			Account account = session.Account;
			ServerCharacter character = account.Playing;
			if (character == null) return Fail();
			long now = state.NowMillis();
			int remain = character.InvenRemainMillis(now);
			int cost = request.GetByte("1") == 1 ? Tables.Basis(INVEN_EXPAND_DIA) * (int)Math.Ceiling(remain / (double)Tables.Basis(INVEN_EXPAND_MILLISEC)) : 0;
			if (character.InventoryCount >= Tables.Basis(INVEN_MAX_SLOT)) return Result(INVEN_IS_MAX_SIZE);
			if (request.GetByte("1") != 1 && remain > 0) return Fail();
			if (!account.PayDia(cost)) return Result(NOT_ENOUGHT_CASH);
			character.InventoryCount++;
			character.InvenExpandAt = now + Tables.Basis(INVEN_EXPAND_MILLISEC);
			SFSObject reply = Success();
			reply.PutByte("1", character.InventoryCount);
			reply.PutInt("2", character.InvenRemainMillis(now));
			reply.PutInt("3", account.Dia);
			return reply;
		}

		/// <summary>
		/// More storage slots (the set number) for the set diamonds. STORAGE_IS_MAX_SIZE at the most
		/// slots, NOT_ENOUGHT_CASH without the diamonds. Reply "1" diamonds, "2" the slots.
		/// </summary>
		public ISFSObject StorageExpand(Session session, ISFSObject request)
		{
			Account account = session.Account;
			int cost = Tables.Basis(STORAGE_EXPAND_DIA);
			if (account.StorageCount >= Tables.Basis(STORAGE_MAX_SLOT)) return Result(STORAGE_IS_MAX_SIZE);
			if (!account.PayDia(cost)) return Result(NOT_ENOUGHT_CASH);
			account.StorageCount = Math.Min(account.StorageCount + Tables.Basis(STORAGE_DEFAULT_SLOT), Tables.Basis(STORAGE_MAX_SLOT));
			SFSObject reply = Success();
			reply.PutInt("1", account.Dia);
			reply.PutByte("2", (byte)account.StorageCount);
			return reply;
		}
	}
}
