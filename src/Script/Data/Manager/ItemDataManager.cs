/*
 * Loads the item-related tables of the SQLite game database into keyed dictionaries and answers
 * lookups on items, option grants, upgrade values, shops, set bonuses, fixed options, box drops
 * and first-purchase rewards. The private read methods are registered as load events with the base
 * manager, and each one rebuilds its dictionary from scratch. Most public getters read those
 * dictionaries, so they expect loading to have run first. Item rows are not bulk-loaded: GetItem
 * and ReadItemList pull them on demand into itemDataDic and keep them there. The first shop query
 * reads, in one batch, every item that any shop entry gives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;
using Script.Data.BoxDrop;
using Script.Data.DiaShopFirstReward;
using Script.Data.Item;
using Script.Data.DNData;

using Script.Data.Enum;
using Script.Data.Manager.Base;
using Script.GameSystem.Manager;
using Debug = UnityEngine.Debug;

namespace Script.Data.Manager
{
	public class ItemDataManager : BaseDataManager<ItemDataManager>
	{
		/// <summary>
		/// Highest upgrade step that has a value of its own; GetUpgradeValue maps steps 1 through
		/// 10 to the upgrade1..upgrade10 columns and gives 0 for any other step.
		/// </summary>
		public const int MAX_ITEM_UPGRADE = 10;

		/// <summary>
		/// Set by initShopItem before it reads, so the batch read of shop gift items happens once
		/// per manager; nothing here resets it.
		/// </summary>
		private bool isInitShopItem = false;

		/// <summary>
		/// Cache of item rows filled lazily by readItem and ReadItemList; an id is added once and
		/// never replaced.
		/// </summary>
		private Dictionary<int, Item.Item> itemDataDic = new Dictionary<int, Item.Item>(); // KEY : ItemID
		private Dictionary<int, DNItemOptionGrantData> itemOptionGrantDataDic = null; // KEY : ItemOptionIndex
		/// <summary>
		/// Three levels deep so GetUpgradeValue can narrow by slot, then by item level, then by
		/// grade group; a missing key at any level yields 0.
		/// </summary>
		private Dictionary<E_ItemOptionPos, Dictionary<short, Dictionary<E_ItemGradeGroup, DNItemUpgradeData>>> itemUpradeDataDic = null; // KEY : E_ItemOptionPos, ItemLevel, ItemGradeGroup
		/// <summary>
		/// Each tab list is sorted by shop_order at load, so index 0 holds the lowest order.
		/// </summary>
		private Dictionary<E_ShopType, Dictionary<int, List<ShopItem>>> shopItemDataDic = null; // KEY : ShopType, ShopTab
		private Dictionary<int, ItemSetOptionData> itemSetOptionDataDic = null; // KEY : ItemSetID
		private Dictionary<int, DNItemOptionFixData> itemFixedOptionDIc = null; // KEY : ItemID
		private Dictionary<int, List<BoxDropData>> boxDropDataDic = null; // KEY : ItemID
		/// <summary>
		/// Each list is sorted newest std_yymm first, which GetDiaShopFirstRewardData relies on to
		/// return the latest reward already in force.
		/// </summary>
		private Dictionary<string, List<DiaShopFirstRewardData>> diaShopFirstRewardDic = null; // KEY : diaShopCode

		public ItemDataManager() : base() {
		}

		/// <summary>
		/// Registers the seven table readers with the base loader; each one receives a progress
		/// value by reference, and most of them set it to i / count as they walk their rows.
		/// </summary>
		protected override void setLoadEvent() {
			_setLoadEvent(readItemGrantData, 1);
			_setLoadEvent(readItemUpgradeData, 1);
			_setLoadEvent(readShopItemData, 1);
			_setLoadEvent(readItemSetOptionData, 1);
			_setLoadEvent(readItemFixedOptionData, 1);
			_setLoadEvent(readBoxDropData, 1);
			_setLoadEvent(readDiaShopFirstRewardData, 1);
		}

		protected override void preLoad() {

		}

		protected override void addEvent() {

		}

		protected override void removeEvent() {

		}

		/// <summary>
		/// Empties six cached tables; the readers also clear their own dictionary before refilling,
		/// so a reload does not mix old and new rows.
		/// </summary>
		protected override void clearData() {
			if (null != itemDataDic) {
				itemDataDic.Clear();
			}
			if (null != itemOptionGrantDataDic) {
				itemOptionGrantDataDic.Clear();
			}
			
			if (null != itemUpradeDataDic) {
				itemUpradeDataDic.Clear();
			}
			
			if (null != shopItemDataDic) {
				shopItemDataDic.Clear();
			}	
			
			if (null != itemSetOptionDataDic) {
				itemSetOptionDataDic.Clear();
			}	
			
			if (null != itemFixedOptionDIc) {
				itemFixedOptionDIc.Clear();
			}
		}

		protected override void clearCachedData() {

		}

		/// <summary>
		/// Indexes option grant rows by item_option_index. A repeated index is logged and skipped,
		/// so the first row wins. For four rows, progress runs 0, 0.25, 0.5, 0.75 and is never set
		/// to 1 here. A null table leaves the existing dictionary untouched.
		/// </summary>
		private void readItemGrantData(ref float progress) {
			List<DNItemOptionGrantData> dataList = SQLiteManager.Instance.GameDatabase.ReadTable<DNItemOptionGrantData>();
			if (null == dataList) {
				return;
			}

			int count = dataList.Count;
			if (null == itemOptionGrantDataDic) {
				itemOptionGrantDataDic = new Dictionary<int, DNItemOptionGrantData>(count);
			}
			itemOptionGrantDataDic.Clear();

			for (int i = 0; i < count; ++i) {
				progress = (float)i / count;

				if (null == dataList[i]) {
					continue;
				}

				int optionIndex = dataList[i].item_option_index;
				if (itemOptionGrantDataDic.ContainsKey(optionIndex)) {
					Constants.LogError(new object[] { "겹치는 데이터가 존재합니다 : index = ", optionIndex });
					continue;
				}
				
				// add
				itemOptionGrantDataDic.Add(optionIndex, dataList[i]);
			}
		}

		/// <summary>
		/// Builds the slot / level / grade group tree of upgrade rows, creating the intermediate
		/// dictionaries as keys first appear. When two rows share all three keys, the later one is
		/// dropped without a log. This reader does not update progress.
		/// </summary>
		private void readItemUpgradeData(ref float progress) {
			List<DNItemUpgradeData> dataList = SQLiteManager.Instance.GameDatabase.ReadTable<DNItemUpgradeData>();
			if (null == dataList) {
				return;
			}
			
			int count = dataList.Count;
			// check & create
			if (null == itemUpradeDataDic) {
				itemUpradeDataDic = new Dictionary<E_ItemOptionPos, Dictionary<short, Dictionary<E_ItemGradeGroup, DNItemUpgradeData>>>();
			}
			itemUpradeDataDic.Clear();

			for (int i = 0; i < count; ++i) {
				if (null == dataList[i]) {
					continue;
				}

				// create ItemOptionPos data return temp
				E_ItemOptionPos itemOptionPos = Constants.ToEnum<E_ItemOptionPos>(dataList[i].item_option_pos);
				if (false == itemUpradeDataDic.ContainsKey(itemOptionPos)) {
					itemUpradeDataDic.Add(itemOptionPos, new Dictionary<short, Dictionary<E_ItemGradeGroup, DNItemUpgradeData>>());
				}

				// create ItemLevel data return temp
				short itemLevel = dataList[i].item_level;
				if (false == itemUpradeDataDic[itemOptionPos].ContainsKey(itemLevel)) {
					itemUpradeDataDic[itemOptionPos].Add(itemLevel, new Dictionary<E_ItemGradeGroup, DNItemUpgradeData>());
				}

				// create ItemGradeGroup data
				E_ItemGradeGroup itemGradeGroup = Constants.ToEnum<E_ItemGradeGroup>(dataList[i].item_grade_group);
				if (false == itemUpradeDataDic[itemOptionPos][itemLevel].ContainsKey(itemGradeGroup)) {
					itemUpradeDataDic[itemOptionPos][itemLevel].Add(itemGradeGroup, dataList[i]);
				}
			}
		}

		/// <summary>
		/// Groups shop rows by shop type and tab, wrapping each row in a ShopItem. Every tab is
		/// sorted ascending by shop_order only after all rows are in, so the rows may arrive in any
		/// order.
		/// </summary>
		private void readShopItemData(ref float progress) {
			List<DNItemShopData> dataList = SQLiteManager.Instance.GameDatabase.ReadTable<DNItemShopData>();
			if (null == dataList) {
				return;
			}
			
			int count = dataList.Count;
			// check & create
			if (null == shopItemDataDic) {
				shopItemDataDic = new Dictionary<E_ShopType, Dictionary<int, List<ShopItem>>>();
			}
			shopItemDataDic.Clear();

			for (int i = 0; i < count; ++i) {
				progress = (float)i / count;

				if (null == dataList[i]) {
					continue;
				}

				// create shop data return temp
				E_ShopType shopType = Constants.ToEnum<E_ShopType>(dataList[i].shop_num);
				int shopTab = dataList[i].shop_tab;
				if (false == shopItemDataDic.ContainsKey(shopType)) {
					shopItemDataDic.Add(shopType, new Dictionary<int, List<ShopItem>>());
				}

				// create tab data return sub
				if (false == shopItemDataDic[shopType].ContainsKey(shopTab)) {
					shopItemDataDic[shopType].Add(shopTab, new List<ShopItem>());
				}
				
				// add
				shopItemDataDic[shopType][shopTab].Add(new ShopItem(dataList[i]));
			}

			// sort
			foreach (var itemDataList in shopItemDataDic.Values) {
				foreach (List<ShopItem> item in itemDataList.Values) {
					item.Sort((ShopItem a, ShopItem b) => { return a.shop_order.CompareTo(b.shop_order); });
				}
			}
		}

		/// <summary>
		/// Creates one ItemSetOptionData per set_id from the first row of that set, then hands
		/// every row of the set, the first one included, to SetSkillOption to add its tier.
		/// </summary>
		private void readItemSetOptionData(ref float progress) {
			List<DNItemSetOptionData> dataList = SQLiteManager.Instance.GameDatabase.ReadTable<DNItemSetOptionData>();
			if (null == dataList) {
				return;
			}
			
			int count = dataList.Count;
			// check & create
			if (null == itemSetOptionDataDic) {
				itemSetOptionDataDic = new Dictionary<int, ItemSetOptionData>();
			}
			itemSetOptionDataDic.Clear();

			for (int i = 0; i < count; ++i) {
				progress = (float)i / count;

				if (null == dataList[i]) {
					continue;
				}

				// ItemSetOptionData return temp
				int itemSetID = dataList[i].set_id;
				int setCount = dataList[i].set_count;
				if (false == itemSetOptionDataDic.ContainsKey(itemSetID)) {
					itemSetOptionDataDic.Add(itemSetID, new ItemSetOptionData(dataList[i]));
				}

				// SetSkillOption stores one tier per set_count (cast to byte) for this set. A
				// repeated tier or a rejected option comes back as a result key and is logged, and
				// that row adds nothing.
				switch (itemSetOptionDataDic[itemSetID].SetSkillOption((byte)setCount, dataList[i].item_option_type, 
					dataList[i].option_value)) {
					case E_ResultKey.AlreadyExistedKey: {
						Constants.LogError(new object[] { "중복된 세트 아이템이 존재합니다 : SetID = ", itemSetID, ", SetCount = ", setCount });
						break;
					}
					case E_ResultKey.WrongKey: {
						Constants.LogError(new object[] { "잘못된 스킬이 존재합니다 : SetID = ", itemSetID, ", SetCount = ", setCount });
						break;
					}
				}
			}
		}

		/// <summary>
		/// Keeps the first fixed option row per item id; later rows with the same id are ignored
		/// silently.
		/// </summary>
		private void readItemFixedOptionData(ref float progress) {
			List<DNItemOptionFixData> dataList = SQLiteManager.Instance.GameDatabase.ReadTable<DNItemOptionFixData>();
			if (null == dataList) {
				return;
			}
			var loopCount = dataList.Count;
			if (null == itemFixedOptionDIc) {
				itemFixedOptionDIc = new Dictionary<int, DNItemOptionFixData>();
			}
			itemFixedOptionDIc.Clear();

			for (int i = 0; i < loopCount; i++) {
				progress = (float)i / (float)loopCount;

				if (null == dataList[i]) {
					continue;
				}

				if (itemFixedOptionDIc.ContainsKey(dataList[i].item_id)) {
					continue;
				}

				itemFixedOptionDIc.Add(dataList[i].item_id, dataList[i]);
			}
		}

		/// <summary>
		/// Collects every drop row of a box under its item id, in table order; GetBoxDropDataList
		/// sorts copies of these lists by seq.
		/// </summary>
		private void readBoxDropData(ref float progress) {
			var dataList = SQLiteManager.Instance.GameDatabase.ReadTable<BoxDropDataHelper>();
			if (null == dataList) {
				return;
			}

			var loopCount = dataList.Count;
			if (null == boxDropDataDic) {
				boxDropDataDic = new Dictionary<int, List<BoxDropData>>();
			}

			boxDropDataDic.Clear();

			for (int i = 0; i < loopCount; i++) {
				progress = (float)i / (float)loopCount;

				if (null == dataList[i]) {
					continue;
				}

				if (!boxDropDataDic.ContainsKey(dataList[i].item_id)) {
					boxDropDataDic.Add(dataList[i].item_id, new List<BoxDropData>());
				}

				boxDropDataDic[dataList[i].item_id].Add(new BoxDropData(dataList[i]));
			}
		}

		/// <summary>
		/// Groups first-purchase reward rows by dia_shop_code and converts each row's std_yymm to a
		/// number. This reader does not update progress.
		/// </summary>
		private void readDiaShopFirstRewardData(ref float progress) {
			var dataList = SQLiteManager.Instance.GameDatabase.ReadTable<DiaShopFirstRewardDataHelper>();
			if (null == dataList) {
				return;
			}

			if (null == diaShopFirstRewardDic) {
				diaShopFirstRewardDic = new Dictionary<string, List<DiaShopFirstRewardData>>();
			}
			diaShopFirstRewardDic.Clear();

			for (int i = 0; i < dataList.Count; i++) {
				if (null == dataList[i]) {
					continue;
				}

				// The list for a shop code is created before its month is checked. A code whose
				// rows all have bad months therefore ends up with an empty list, and
				// GetDiaShopFirstRewardData returns null for it.
				if (!diaShopFirstRewardDic.ContainsKey(dataList[i].dia_shop_code)) {
					diaShopFirstRewardDic.Add(dataList[i].dia_shop_code, new List<DiaShopFirstRewardData>());
				}

				// std_yymm is text; when CustomUtils.IsNumber accepts it, it is parsed to an int,
				// otherwise -1 marks the row as invalid so it is logged and left out.
				int yymm = CustomUtils.IsNumber(dataList[i].std_yymm) ? int.Parse(dataList[i].std_yymm) : -1;
				if (-1 == yymm) {
					Debug.LogError("잘못된 yymm 값이 존재합니다 : yymm : " + dataList[i].std_yymm + ", shopCode = " + dataList[i].dia_shop_code);
					continue;
				}

				diaShopFirstRewardDic[dataList[i].dia_shop_code].
					Add(new DiaShopFirstRewardData(yymm, dataList[i]));
			}

			// Descending sort: months 2405, 2312, 2401 become 2405, 2401, 2312.
			foreach (var item in diaShopFirstRewardDic) {
				item.Value.Sort((DiaShopFirstRewardData a, DiaShopFirstRewardData b) => {
					return b.std_yymm.CompareTo(a.std_yymm);
				});
			}
		}

		/// <summary>
		/// Item id 0 gives null without a database read. An unknown id triggers one readItem call;
		/// if that row does not exist, nothing is cached, and each later call for the id reads
		/// again.
		/// </summary>
		public Item.Item GetItem(int itemNum) {
			if (0 == itemNum) {
				return null;
			}

			if (false == itemDataDic.ContainsKey(itemNum)) {
				readItem(itemNum);
			}

			return (false == itemDataDic.ContainsKey(itemNum)) ? null : itemDataDic[itemNum];
		}

		public DNItemOptionGrantData GetItemOptionGrantData(int optionIndex) {
			return (false == itemOptionGrantDataDic.ContainsKey(optionIndex)) ? null : itemOptionGrantDataDic[optionIndex];
		}

		/// <summary>
		/// Looks up the upgrade row for the item's option slot, its level and the grade group
		/// derived from item_grade, then picks the column for the step. A null item logs and
		/// returns 0. Step 0, any step outside 1..10, or any missing key also return 0. Example:
		/// step 3 on a matched row returns upgrade3.
		/// </summary>
		public short GetUpgradeValue(DCharItemBase itemInfo, int upgrade) {
			if (null == itemInfo) {
				Constants.LogError(new object[] { "아이템이 존재하지 않습니다." });
				return (short)0;
			}

			if (0 == upgrade) {
				return (short)0;
			}

			var itemOptionPos = itemInfo.mItem.ItemOptionPos;
			if (itemUpradeDataDic.ContainsKey(itemOptionPos)) {
				var itemLevel = itemInfo.mItem.level;
				if (itemUpradeDataDic[itemOptionPos].ContainsKey(itemLevel)) {
					var itemGradeGroup = ItemGradeUtil.GetGradeGroup(itemInfo.mItem.item_grade);
					if (itemUpradeDataDic[itemOptionPos][itemLevel].ContainsKey(itemGradeGroup)) {
						var data = itemUpradeDataDic[itemOptionPos][itemLevel][itemGradeGroup];
						switch (upgrade) {
							case 1:		return data.upgrade1;
							case 2:		return data.upgrade2;
							case 3:		return data.upgrade3;
							case 4:		return data.upgrade4;
							case 5:		return data.upgrade5;
							case 6:		return data.upgrade6;
							case 7:		return data.upgrade7;
							case 8:		return data.upgrade8;
							case 9:		return data.upgrade9;
							case 10:	return data.upgrade10;
						}
					}
				}
			}

			return (short)0;
		}

		/// <summary>
		/// Triggers the one-time shop item read, then returns a new list of the tab's active
		/// entries in shop_order; an unknown shop or tab gives null rather than an empty list.
		/// </summary>
		public List<ShopItem> GetShopItemData(E_ShopType shopType, int shop_tab) {
			if (!isInitShopItem) {
				initShopItem();
			}

			if (false == shopItemDataDic.ContainsKey(shopType)) {
				return null;
			}

			if (false == shopItemDataDic[shopType].ContainsKey(shop_tab)) {
				return null;
			}
			
			return shopItemDataDic[shopType][shop_tab].FindAll((ShopItem a) => { return true == a.active; });
		}

		/// <summary>
		/// Returns the first entry of the first non-empty SeasonCostume tab in dictionary order,
		/// which is that tab's lowest shop_order; it does not trigger the shop item read.
		/// </summary>
		public ShopItem GetSeasonCostume() {
			if(false == shopItemDataDic.ContainsKey(E_ShopType.SeasonCostume)) {
				return null;
			}
			
			foreach (var item in shopItemDataDic[E_ShopType.SeasonCostume].Values) {
				if(item.Count > 0) {
					return item[0]; // OPS 요청! : 미리보기 시즌 코스튬은 현재 풀에 가장 첫 번째 코스튬
				}
			}
			
			return null;
		}

		/// <summary>
		/// True when the shop has at least one tab.
		/// </summary>
		public bool isShopDetailTab(E_ShopType shopType) {
			if(false == shopItemDataDic.ContainsKey(shopType)) {
				return false;
			}

			return 0 < shopItemDataDic[shopType].Count; // 1개 이상이면 상세탭!
		}

		/// <summary>
		/// Returns localized tab names in tab order, taking each name from the tab's first item. It
		/// expects the tabs to be keyed 1 through the tab count, each with at least one item. An
		/// unknown shop logs and returns an empty list.
		/// </summary>
		public List<string> GetShopDetailTabNameList(E_ShopType shopType) {
			List<string> l = new List<string>();

			if(false == shopItemDataDic.ContainsKey(shopType)) {
				Constants.LogError(new object[] { string.Format("find nomt shop_num : {0}", shopType) });
				return l;
			}

			var dic = shopItemDataDic[shopType];
			for(int i = 1; i <= shopItemDataDic[shopType].Count; i++) {
				l.Add(LanguageUtil.ToLanguageText(dic[i][0].shop_tab_name_id));
			}

			return l;
		}

		/// <summary>
		/// Removes, in place from the caller's list, id 0 and every id already cached, then reads
		/// the remaining rows in one ReadObjectList call and caches the converted items. The index
		/// steps back after each RemoveAt so that the element shifted into the slot is still
		/// checked. addItem ignores ids already cached, so repeated ids never replace entries.
		/// </summary>
		public void ReadItemList(List<int> list) {
			if(null == list || list.Count == 0) {
				return;
			}

			// 로컬에 이미 있는 Item 제외
			for(int i = 0; i < list.Count; i++) {
				if(itemDataDic.ContainsKey(list[i]) || list[i] == 0) {
					list.RemoveAt(i);
					i--;
				}
			}

			if(list.Count > 0) {
				List<DNItemData> itemDataList = SQLiteManager.Instance.GameDatabase.ReadObjectList<DNItemData>(list);
				for(int i = 0; i < itemDataList.Count; i++) {
					Item.Item item = convertDataToItemData(itemDataList[i]);
					addItem(item);
				}
			}
		}

		/// <summary>
		/// Triggers the shop item read, then scans every shop and tab and returns the first entry
		/// whose item gift equals the code. Only the gift field is compared, not bonus_item_id, and
		/// the active flag is not checked. With no match, the result stays null.
		/// </summary>
		public ShopItem GetShopItem(int itemCode) {
			if (!isInitShopItem) {
				initShopItem();
			}
			
			ShopItem result = null;
			foreach (Dictionary<int, List<ShopItem>> typeValues in shopItemDataDic.Values) {
				foreach (List<ShopItem> tabValues in typeValues.Values) {
					for (int i = 0; i < tabValues.Count; ++i) {
						if (tabValues[i].gift == itemCode && tabValues[i].gift_type == E_GiftType.ITEM) {
							return tabValues[i];
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Pets and shields have no set. Costumes look in COSTUME sets and everything else looks in
		/// H_GRADE sets. The first set in dictionary order whose grade group and level equal the
		/// item's is returned, or null if none does.
		/// </summary>
		public ItemSetOptionData GetItemSetOptionData(DCharItemBase itemInfo) {
			if (null == itemInfo) {
				Constants.LogError(new object[] { "itemInfo is Null" });
				return null;
			}
			
			if (itemInfo.mItem.item_type.IsPet) {
				return null;
			}
			if (itemInfo.mItem.item_type == ItemType.SHIELD) {
				return null;
			}
			
			var itemSetType = itemInfo.mItem.item_type.IsCostume ? E_ItemSetType.COSTUME : E_ItemSetType.H_GRADE;
			var gradeGroup = ItemGradeUtil.GetGradeGroup(itemInfo.mItem.item_grade);
			var level = itemInfo.mItem.level;

			foreach (ItemSetOptionData m in itemSetOptionDataDic.Values) {
				if (itemSetType != m.item_set_type) {
					continue;
				}
				if (m.item_grade_group != gradeGroup) {
					continue;
				}
				if (m.item_level != level) {
					continue;
				}
				return m;
			}
			return null;
		}

		/// <summary>
		/// Same match as the DCharItemBase overload, made on the item the gift refers to. GetItem
		/// may read that item from the database first, and an unknown gift logs and returns null.
		/// </summary>
		public ItemSetOptionData GetItemSetOptionData(DGiftObject giftObject) {
			if (null == giftObject) {
				Constants.LogError(new object[] { "giftObject is Null" });
				return null;
			}

			Item.Item tempItem = GetItem(giftObject.gift);
			if (null == tempItem) {
				Constants.LogError(new object[] { "tempItem is Null" });
				return null;
			}

			if (tempItem.item_type.IsPet) {
				return null;
			}
			if (tempItem.item_type == ItemType.SHIELD) {
				return null;
			}

			var itemSetType = tempItem.item_type.IsCostume ? E_ItemSetType.COSTUME : E_ItemSetType.H_GRADE;
			var gradeGroup = ItemGradeUtil.GetGradeGroup(tempItem.item_grade);
			var level = tempItem.level;

			foreach (ItemSetOptionData m in itemSetOptionDataDic.Values) {
				if (itemSetType != m.item_set_type) {
					continue;
				}
				if (m.item_grade_group != gradeGroup) {
					continue;
				}
				if (m.item_level != level) {
					continue;
				}
				return m;
			}
			return null;
		}

		/// <summary>
		/// Direct lookup by set id, used for season sets; null when the id is absent.
		/// </summary>
		public ItemSetOptionData GetSeasonItemSetOptionDic(int set_id) {
			return itemSetOptionDataDic.ContainsKey(set_id) ? itemSetOptionDataDic[set_id] : null;
		}

		/// <summary>
		/// Adds up the set bonuses a character's equipment earns. Each equipped piece, except pet
		/// slots and the shield, raises the count of every set whose type, grade group and level
		/// match it, so a piece matching two sets counts toward both. Costume pieces of the
		/// character's current season also count toward its SeasonSetID. Each set then adds every
		/// tier it defines from its count down to 1: three matching pieces with tiers 2 and 4
		/// defined add tier 2 only.
		/// </summary>
		public ItemInfoData GetRealItemSetOption(FriendData fd) {
			if (null == fd) {
				Constants.LogError(new object[] { "FD is Null" });
				return null;
			}
			
			var setTypeDic = new Dictionary<E_ItemSetType, Dictionary<int, int>>();

			// With no NetworkManager the delay is taken as 0.
			long delayTime = NetworkManager.Instance != null ? NetworkManager.Instance.DelayTime : 0;

			bool SeasonValid;
			TimeSpan leftTime;
			// Only Player entries check season expiry through TimeStampLeftUtc, whose result
			// decides validity; all other player types count the season as valid.
			if (PlayerType.Player == fd.mPlayerType) {
				SeasonValid = Constants.TimeStampLeftUtc(fd.SeasonExpireDT, delayTime, out leftTime, false, 10000L, 0);
			} else {
				SeasonValid = true;
			}
			
			foreach (var charItem in fd.EquipItemDic) {
				if (charItem.Key.IsPetGroup) {
					continue;
				}
				if (charItem.Key == ItemPos.SHIELD) {
					continue;
				}
				
				// Set type comes from the equip slot here, not from item_type as in
				// GetItemSetOptionData.
				var itemSetType = charItem.Key.IsCostumeGroup ? E_ItemSetType.COSTUME : E_ItemSetType.H_GRADE;
				var gradeGroup = ItemGradeUtil.GetGradeGroup(charItem.Value.mItem.item_grade);
				var level = charItem.Value.mItem.level;

				foreach (var m in itemSetOptionDataDic) {
					if (itemSetType != m.Value.item_set_type) {
						continue;
					}
					if (m.Value.item_grade_group != gradeGroup) {
						continue;
					}
					if (m.Value.item_level != level) {
						continue;
					}
					
					if (!setTypeDic.ContainsKey(itemSetType)) {
						setTypeDic.Add(itemSetType, new Dictionary<int, int>());
					}
					if (!setTypeDic[itemSetType].ContainsKey(m.Key)) {
						setTypeDic[itemSetType].Add(m.Key, 0);
					}
					++setTypeDic[itemSetType][m.Key];
				}
				
				// 시즌 코스튬 세트 효과 별도 추가
				if (0 == fd.SeasonNo) {
					continue;
				}
				if(false == SeasonValid) {
					continue;
				}
				if (false == charItem.Key.IsCostumeGroup) {
					continue;
				}
				// 시즌코스튬만
				if (fd.SeasonNo != charItem.Value.base_value1) {
					continue;
				}

				// The season count is kept under SEASON, so it never mixes with the COSTUME count
				// of the same piece.
				itemSetType = E_ItemSetType.SEASON;
				foreach (var m in itemSetOptionDataDic) {
					if(itemSetType != m.Value.item_set_type) {
						continue;
					}
					if (fd.SeasonSetID != m.Key) {
						continue;
					}
					
					if (!setTypeDic.ContainsKey(itemSetType)) {
						setTypeDic.Add(itemSetType, new Dictionary<int, int>());
					}
					if (!setTypeDic[itemSetType].ContainsKey(m.Key)) {
						setTypeDic[itemSetType].Add(m.Key, 0);
					}
					++setTypeDic[itemSetType][m.Key];
				}
			}
			
			// ItemInfoData's + operator accumulates each tier's values into one result.
			ItemInfoData itemInfoData = ItemInfoData.NewInstance();
			foreach (var onePair in setTypeDic) {
				foreach (var twoPair in onePair.Value) {
					// Counting down from the piece count, each defined tier at or below that count
					// is added, so lower tiers stack with higher ones.
					for (int i = twoPair.Value; i > 0; --i) {
						if (false == itemSetOptionDataDic[twoPair.Key].ItemSetSkillOptionDic.ContainsKey(i)) {
							continue;
						}
						var optionData = itemSetOptionDataDic[twoPair.Key].ItemSetSkillOptionDic[i];
						itemInfoData += optionData.ToItemInfoData();
					}
				}
			}

			return itemInfoData;
		}

		/// <summary>
		/// Gives two entries, item_option_type1 then item_option_type2, when the item has a fixed
		/// option row, and an empty list otherwise.
		/// </summary>
		public List<ItemOptionType> GetFixedOptionType(int itemId) {
			var resultList = new List<ItemOptionType>();
			if (itemFixedOptionDIc.ContainsKey(itemId)) {
				resultList.Add(ItemOptionType.GetByKey(itemFixedOptionDIc[itemId].item_option_type1));
				resultList.Add(ItemOptionType.GetByKey(itemFixedOptionDIc[itemId].item_option_type2));
			}

			return resultList;
		}

		/// <summary>
		/// The drops of one box in seq order, as a new list; a box without drops gives an empty
		/// list. With readItemData the item rows of its item gifts are read first, so that the
		/// list can show them.
		/// </summary>
		public List<BoxDropData> GetBoxDropDataList(int itemID, bool readItemData) {
			var resultList = new List<BoxDropData>();
			if (null == boxDropDataDic || false == boxDropDataDic.ContainsKey(itemID)) {
				return resultList;
			}

			// The cached list is copied before sorting, so the stored list keeps table order and
			// callers may change the result freely.
			resultList.AddRange(boxDropDataDic[itemID]);
			resultList.Sort((BoxDropData a, BoxDropData b) => { return a.seq.CompareTo(b.seq); });

			if (readItemData) {
				var itemIDList = new List<int>();
				for (int i = 0; i < resultList.Count; i++) {
					if (Constants.ToEnum<E_GiftType>(resultList[i].giftObject.gift_type) == E_GiftType.ITEM) {
						itemIDList.Add(resultList[i].giftObject.gift);
					}
				}
				ReadItemList(itemIDList);
			}

			return resultList;
		}

		/// <summary>
		/// Returns null when the reward was already received, the shop item has no dia_shop_code,
		/// or the code has no rewards. Otherwise it returns the newest reward whose std_yymm is not
		/// after the server's YYMM. With rewards 2405, 2401, 2312 and a current month of 2403, 2405
		/// is skipped and 2401 is returned.
		/// </summary>
		public DiaShopFirstRewardData GetDiaShopFirstRewardData(ShopItem shopItem) {
			if (null == shopItem) {
				return null;
			}

			if (null == DailyCheckManager.Instance) {
				return null;
			}

			if (DailyCheckManager.Instance.IsReceiveDiaShopFirst) {
				return null;
			}

			string diaShopCode = shopItem.dia_shop_code;

			if (string.IsNullOrEmpty(diaShopCode)) {
				return null;
			}

			var rewardData = diaShopFirstRewardDic.ContainsKey(diaShopCode) ? diaShopFirstRewardDic[diaShopCode] : null;

			if (null == rewardData) {
				return null;
			}

			int yymm = DailyCheckManager.Instance.mServerTime.YYMM;

			for (int i = 0; i < rewardData.Count; i++) {
				if (yymm >= rewardData[i].std_yymm) {
					return rewardData[i];
				}
			}

			return null;
		}
		/// <summary>
		/// Reads one row by primary key; a missing row converts to null, which addItem ignores.
		/// </summary>
		private void readItem(int itemNum) {
			DNItemData itemData = SQLiteManager.Instance.GameDatabase.ReadObject<DNItemData>(new object[] { itemNum });

			Item.Item item = convertDataToItemData(itemData);
			addItem(item);
		}

		/// <summary>
		/// Checks run in order: dye first, then any potion type, then the three pet food ids;
		/// anything else becomes a plain Item.
		/// </summary>
		private Item.Item convertDataToItemData(DNItemData data) {
			if (null == data) {
				return null;
			}

			if (ItemType.GetByKey(data.item_type) == ItemType.DYE) {
				return new BeautyItem(data);
			}
			else if (ItemType.GetByKey(data.item_type).IsPotion) {
				return new UsableItem(data);
			}
			else if (isItemCheck(data.item_id, E_BasisItem.PET_FOOD_L, E_BasisItem.PET_FOOD_M, E_BasisItem.PET_FOOD_S)) {
				return new FoodItem(data);
			}

			return new Item.Item(data);
		}

		/// <summary>
		/// True when inputCode equals the item id of any listed basis item. A basis item that
		/// resolves to 0 is logged and skipped, so it cannot match an id of 0.
		/// </summary>
		private bool isItemCheck(int inputCode, params E_BasisItem[] arrBasisItem) {
			int count = null != arrBasisItem ? arrBasisItem.Length : 0;
			for (int i = 0; i < count; ++i) {
				int itemCode = BasisType.GetItemID(arrBasisItem[i]);
				if (0 == itemCode) {
					Constants.LogError(new object[] { "itemCode is ZERO : basisItem = ", arrBasisItem[i] });
					continue;
				}

				if (itemCode == inputCode) {
					return true;
				}
			}

			return false;
		}

		private void addItem(Item.Item item) {
			if (null == item) {
				return;
			}

			if (itemDataDic.ContainsKey(item.item_id)) {
				return;
			}

			itemDataDic.Add(item.item_id, item);
		}

		/// <summary>
		/// Collects the item gift id and the bonus_item_id of every shop entry and reads them in
		/// one batch; bonus ids of 0 are dropped by ReadItemList. The flag is set before the read,
		/// so the batch is attempted only once.
		/// </summary>
		private void initShopItem() {
			if (isInitShopItem) {
				return;
			}
			isInitShopItem = true;

			List<int> list = new List<int>();
			foreach (Dictionary<int, List<ShopItem>> typeValue in shopItemDataDic.Values) {
				foreach (List<ShopItem> tabValues in typeValue.Values) {
					for (int i = 0; i < tabValues.Count; ++i) {
						if (tabValues[i].gift_type == E_GiftType.ITEM) {
							list.Add(tabValues[i].gift);
						}
						list.Add(tabValues[i].bonus_item_id);
					}
				}
			}

			ReadItemList(list);
		}
	}
}
