// Plain stand-in for the game's SmartFox server: the shops. The cash shop's goods for game money
// (BUY_ITEM) and looks (BUY_ALL_BEAUTY) at the shop table's prices (ItemShopData); goods for real
// money (BUY_DIA_PRODUCT_ID, BUY_DIA_SHOP_DIA) only against a store receipt that checks out; the
// season costume, on sale as the server's settings say.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using Sfs2X.Entities.Data;

namespace GameServer
{
	public partial class Handlers
	{
		public const string BUY_ITEM = "19";
		public const string SEASON_COSTUME = "36";
		public const string BUY_DIA_PRODUCT_ID = "73";
		public const string BUY_DIA_SHOP_DIA = "74";
		public const string BUY_ALL_BEAUTY = "86";

		/// <summary>ResultCode keys of the shop replies.</summary>
		public const byte NOT_IN_PROGRESS = 20;
		public const byte IAP_DUPLICATE_RECEIPT = 29;

		/// <summary>E_GiftType keys and E_CoinType keys the shops read.</summary>
		private const int GIFT_AP = 6;
		private const int COIN_GOLD = 1, COIN_DIA = 2;

		/// <summary>The shop table's kinds of goods (E_ShopType) with a rule of their own.</summary>
		private const int SHOP_BEAUTY = 7, SHOP_SEASON_COSTUME = 10;

		/// <summary>ItemType keys of a box and of the looks, in the order BUY_ALL_BEAUTY sends them (face, hair, dye).</summary>
		private const int ITEM_BOX = 25;
		private static readonly int[] BeautyTypes = { 23, 22, 24 };

		private void registerShop()
		{
			Set(BUY_ITEM, BuyItem);
			Set(BUY_DIA_PRODUCT_ID, BuyDiaProductId);
			Set(BUY_DIA_SHOP_DIA, BuyDiaShopDia);
			Set(BUY_ALL_BEAUTY, BuyAllBeauty);
			Set(SEASON_COSTUME, SeasonCostume);
		}

		/// <summary>
		/// Request "1" the shop index of goods for game money. The price (the discounted one where
		/// there is one) in gold (NOT_ENOUGHT_GOLD without it) or diamonds (NOT_ENOUGHT_CASH); an item
		/// needs room in the bag (INVEN_STORAGE_IS_FULL), a box opens at once into its drops (BoxDropData).
		/// Reply "1" what the character has now (CharUpdateData, with "8" action points when it got
		/// some), "2" what it got (DGiftObject).
		/// </summary>
		public ISFSObject BuyItem(Session session, ISFSObject request)
		{
			Account account = session.Account;
			ServerCharacter character = account.Playing;
			Dictionary<string, string> row = request.ContainsKey("1") ? Tables.Find("ItemShopData", "shop_index", request.GetInt("1")) : null;
			if (character == null || row == null || row.Int("active") != 1 || float.Parse(row["usd"], CultureInfo.InvariantCulture) > 0)
			{
				return Fail();
			}
			int cost = row.Int("dc_cost") > 0 ? row.Int("dc_cost") : row.Int("cost");
			byte refused = notEnough(character, account, row.Int("cost_type"), cost);
			if (refused != SUCCESS)
			{
				return Result(refused);
			}
			var gifts = new List<Dictionary<string, string>>();
			ItemRow item = row.Int("gift_type") == GIFT_ITEM ? ItemRow.Get(row.Int("gift")) : null;
			if (item != null && item.Type == ITEM_BOX)
			{
				gifts.AddRange(Tables.Where("BoxDropData", "item_id", item.Id));
			}
			else
			{
				gifts.Add(row);
			}
			List<int> itemIds = gifts.FindAll(g => g.Int("gift_type") == GIFT_ITEM).ConvertAll(g => g.Int("gift"));
			if (!character.HasRoomFor(itemIds.ToArray()))
			{
				return Result(INVEN_STORAGE_IS_FULL);
			}
			pay(character, account, row.Int("cost_type"), cost);
			var changes = new ItemChanges(character);
			SFSArray got = SFSArray.NewInstance();
			foreach (Dictionary<string, string> gift in gifts)
			{
				got.AddSFSObject(give(character, account, gift, changes));
			}
			SFSObject reply = Success();
			SFSObject update = CharUpdate(character, account, changes);
			if (gifts.Exists(g => g.Int("gift_type") == GIFT_AP)) update.PutInt("8", character.ActionPoint);
			reply.PutSFSObject("1", update);
			reply.PutSFSArray("2", got);
			return reply;
		}

		/// <summary>
		/// Request "1" the shop index of goods for real money, "2" the store, "3" the price. Reply
		/// "1" the store's product id (the row's dia_shop_code) for the client to buy in the store.
		/// </summary>
		public ISFSObject BuyDiaProductId(Session session, ISFSObject request)
		{
			Dictionary<string, string> row = request.ContainsKey("1") ? Tables.Find("ItemShopData", "shop_index", request.GetInt("1")) : null;
			if (row == null || row.Int("active") != 1 || string.IsNullOrEmpty(row["dia_shop_code"]))
			{
				return Fail();
			}
			SFSObject reply = Success();
			reply.PutUtfString("1", row["dia_shop_code"]);
			return reply;
		}

		/// <summary>
		/// Request "1" shop index, "2" store, "3" product id, "4" the store's receipt (encrypted with the
		/// client's key). The goods are given only when the receipt reads, names the row's product and
		/// was not used before (IAP_DUPLICATE_RECEIPT); FAIL otherwise. Diamonds are credited (on the
		/// account's first purchase the first-purchase reward instead, and "2" 1), each one VIP exp; the season costume is
		/// the character's for its days. Reply "1" diamonds now; for the season costume "5" season, "6"
		/// set, "7" end (milliseconds since 1970).
		/// </summary>
		public ISFSObject BuyDiaShopDia(Session session, ISFSObject request)
		{
			Account account = session.Account;
			Dictionary<string, string> row = request.ContainsKey("1") ? Tables.Find("ItemShopData", "shop_index", request.GetInt("1")) : null;
			string code = row == null ? null : row["dia_shop_code"];
			if (row == null || string.IsNullOrEmpty(code) || !request.ContainsKey("3") || request.GetUtfString("3") != code || !request.ContainsKey("4"))
			{
				return Fail();
			}
			string orderId = receiptOrder(request.GetByteArray("4").Bytes, code);
			if (orderId == null)
			{
				return Fail();
			}
			if (!state.Receipts.Add(orderId))
			{
				return Result(IAP_DUPLICATE_RECEIPT);
			}
			SFSObject reply = Success();
			ServerCharacter character = account.Playing;
			if (row.Int("shop_num") == SHOP_SEASON_COSTUME && character != null)
			{
				character.SeasonNo = state.SeasonNo;
				character.SeasonSetId = state.SeasonSetId;
				character.SeasonExpire = state.NowMillis() + (long)TimeSpan.FromDays(state.SeasonValidDays).TotalMilliseconds;
				reply.PutShort("5", character.SeasonNo);
				reply.PutInt("6", character.SeasonSetId);
				reply.PutLong("7", character.SeasonExpire);
			}
			else if (character != null)
			{
				// The account's first purchase gives the first-purchase reward of the month in force instead.
				Dictionary<string, string> first = account.ReceivedDiaShopFirst ? null : firstReward(code);
				int before = account.Dia;
				give(character, account, first == null ? row : new Dictionary<string, string> { { "gift_type", row["gift_type"] }, { "gift", first["dia"] } }, new ItemChanges(character));
				if (first != null)
				{
					account.ReceivedDiaShopFirst = true;
					reply.PutByte("2", 1);
				}
				GiveVipExp(account, account.Dia - before);
			}
			reply.PutInt("1", account.Dia);
			return reply;
		}

		/// <summary>
		/// Request "1" face, "2" hair, "3" dye: shop indices of looks (0 for none). Their prices in
		/// diamonds (NOT_ENOUGHT_CASH without them); the dye gives the hair its colour. Reply "1"
		/// diamonds, "2" face, "3" hair, "4" hair colour.
		/// </summary>
		public ISFSObject BuyAllBeauty(Session session, ISFSObject request)
		{
			Account account = session.Account;
			ServerCharacter character = account.Playing;
			if (character == null)
			{
				return Fail();
			}
			var looks = new ItemRow[3];
			int cost = 0;
			for (int i = 0; i < 3; i++)
			{
				int index = request.ContainsKey((i + 1).ToString()) ? request.GetInt((i + 1).ToString()) : 0;
				if (index == 0) continue;
				Dictionary<string, string> row = Tables.Find("ItemShopData", "shop_index", index);
				looks[i] = row == null || row.Int("shop_num") != SHOP_BEAUTY ? null : ItemRow.Get(row.Int("gift"));
				if (looks[i] == null || looks[i].Type != BeautyTypes[i])
				{
					return Fail();
				}
				cost += row.Int("cost");
			}
			if (cost == 0)
			{
				return Fail();
			}
			if (!account.PayDia(cost))
			{
				return Result(NOT_ENOUGHT_CASH);
			}
			if (looks[0] != null) character.Face = looks[0].Id;
			if (looks[1] != null) character.Hair = looks[1].Id;
			if (looks[2] != null) character.HairColor = (byte)looks[2].Value1Min;
			SFSObject reply = Success();
			reply.PutInt("1", account.Dia);
			reply.PutInt("2", character.Face);
			reply.PutInt("3", character.Hair);
			reply.PutByte("4", character.HairColor);
			return reply;
		}

		/// <summary>Reply "1" the season on sale (DSeasonCostumeInfo): "1" season, "2", "3" the sale's start and end, "4" days, "5" set.</summary>
		public ISFSObject SeasonCostume(Session session, ISFSObject request)
		{
			long now = state.NowMillis();
			SFSObject season = SFSObject.NewInstance();
			season.PutShort("1", state.SeasonNo);
			season.PutLong("2", now - (long)TimeSpan.FromDays(1).TotalMilliseconds);
			season.PutLong("3", now + (long)TimeSpan.FromDays(state.SeasonSaleDays).TotalMilliseconds);
			season.PutInt("4", state.SeasonValidDays);
			season.PutInt("5", state.SeasonSetId);
			SFSObject reply = Success();
			reply.PutSFSObject("1", season);
			return reply;
		}

		/// <summary>The first-purchase reward of a product (DiaShopFirstRewardData) in force this month, or null.</summary>
		private Dictionary<string, string> firstReward(string code)
		{
			DateTime now = state.Clock();
			int yymm = now.Year % 100 * 100 + now.Month;
			Dictionary<string, string> reward = null;
			foreach (Dictionary<string, string> row in Tables.Where("DiaShopFirstRewardData", "dia_shop_code", code))
			{
				if (row.Int("std_yymm") <= yymm && (reward == null || row.Int("std_yymm") > reward.Int("std_yymm"))) reward = row;
			}
			return reward;
		}

		/// <summary>SUCCESS when the character or account has the price in that coin, else the code that refuses it.</summary>
		private static byte notEnough(ServerCharacter character, Account account, int coinType, int price)
		{
			if (coinType == COIN_GOLD) return character.Gold < price ? NOT_ENOUGHT_GOLD : SUCCESS;
			if (coinType == COIN_DIA) return account.Dia < price ? NOT_ENOUGHT_CASH : SUCCESS;
			return FAIL;
		}

		private static void pay(ServerCharacter character, Account account, int coinType, int price)
		{
			if (coinType == COIN_GOLD) character.Gold -= price;
			else account.Dia -= price;
		}

		/// <summary>
		/// Gives a table row's gift (gift_type, gift, item_count): an item and its count, or an amount
		/// in gift. Returns it as DGiftObject reads it.
		/// </summary>
		private SFSObject give(ServerCharacter character, Account account, Dictionary<string, string> gift, ItemChanges changes)
		{
			int type = gift.Int("gift_type");
			character.Give(state, account, type, gift.Int("gift"), gift.Int("item_count"), changes);
			return GiftObject(type, gift.Int("gift"), 0, type == GIFT_ITEM ? gift.Int("item_count") : 0);
		}

		/// <summary>The order id of a store receipt for the product, or null when it does not read or names another product.</summary>
		private static string receiptOrder(byte[] encrypted, string productId)
		{
			try
			{
				string json = ClientText(encrypted);
				using (JsonDocument receipt = JsonDocument.Parse(json))
				{
					JsonElement product, order;
					if (!receipt.RootElement.TryGetProperty("productId", out product) || product.GetString() != productId) return null;
					if (!receipt.RootElement.TryGetProperty("orderId", out order) || string.IsNullOrEmpty(order.GetString())) return null;
					return order.GetString();
				}
			}
			catch (Exception)
			{
				return null;
			}
		}
	}

	public partial class ServerState
	{
		/// <summary>Whether the town shows the event shop's button (JOIN_GAME_MAP "10").</summary>
		public bool SaleEventOpen = true;

		/// <summary>The season costume on sale: its season, set (ItemSetOptionData), the days it lasts once bought, the sale's days left.</summary>
		public short SeasonNo = 1;
		public int SeasonSetId = 2;
		public int SeasonValidDays = 30;
		public int SeasonSaleDays = 14;

		/// <summary>The order ids of the store receipts already credited.</summary>
		public readonly HashSet<string> Receipts = new HashSet<string>();
	}

	public partial class Account
	{
		/// <summary>Whether the account has had its first-purchase reward (RESULT_USER_DAILY_CALC "6").</summary>
		public bool ReceivedDiaShopFirst;
	}

	public partial class ServerCharacter
	{
		/// <summary>The season costume the character bought (DCharInfo "26".."28"), 0 for none.</summary>
		public short SeasonNo;
		public int SeasonSetId;
		public long SeasonExpire;
	}
}
