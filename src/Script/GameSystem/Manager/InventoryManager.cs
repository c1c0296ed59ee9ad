/*
 * Keeps the client's copy of the character's items in four lists (bag, costume, pet, personal
 * storage) plus a map of equipped items keyed by slot, and exchanges item requests with the
 * server. Each Send method runs local checks, packs an SFSObject with numeric string keys and
 * sends it on a Protocol channel, and the matching handler registered in Awake applies the reply.
 * Most handlers pass the reply's item array to ProcessCharItemUpdate, then call UpdateItem, which
 * re-sorts every list and raises onUpdateItemList. AddItemInfo and RemoveItemInfo place and drop
 * items by their item_pos and keep EquipItemDic in step. The shop-related handlers always end by
 * reporting an outcome to both shop callbacks, using None when the request failed.
 */
using Script.Data.Item;
using Sfs2X.Entities.Data;
using UnityEngine;
using System.Collections.Generic;
using System;
using Script.Data.Manager;
using Script.Data.Enum;

namespace Script.GameSystem.Manager
{
    #region noraml

    /// <summary>
    /// State lives on this one component; OnLevelWasLoaded empties the bag, costume, pet and equip
    /// data whenever the title scene loads.
    /// </summary>
    public class InventoryManager : NonCreateSingleton<InventoryManager>
    {

        #region Field

        // 아이템 중복 서버서 프로토콜 날릴때 체크하는 변수
        private bool isCheckStorage = false;

        /// <summary>
        /// Bag items, including equipped items whose slot belongs to the inventory group;
        /// RemainInventoryCount relies on that when it adds the equipped ones back.
        /// </summary>
        private List<DCharItem> itemList = new List<DCharItem>();
        private List<DCharItem> costumeItemList = new List<DCharItem>();
        private List<DCharItem> petItemList = new List<DCharItem>();
        /// <summary>
        /// Filled from onUserStorageItems and from any reply item whose item_pos is in the storage
        /// group; StorageCount is its capacity.
        /// </summary>
        private List<DCharItem> storageItemList = new List<DCharItem>();
        /// <summary>
        /// Slot to currently equipped item. setEquipDic inserts under the item's item_pos, and
        /// setUnequipDic removes under the slot of the item's type, so the two must be the same
        /// slot for an equipped item.
        /// </summary>
        public Dictionary<ItemPos, DCharItem> EquipItemDic = new Dictionary<ItemPos, DCharItem>();

        // 용기 아이템 남은 시간 
        private RemainTime<float> mInventoryRemainTime;

        // 새로운 아이템 체크용
        private bool isNewItem;

        #endregion

        #region UnityCallback

        /// <summary>
        /// Subscribes one handler per item protocol; OnDestroy removes the same fifteen, so a
        /// destroyed manager is not left on the channels.
        /// </summary>
        private void Awake()
        {
            Protocol.USER_STORAGE_ITEMS.AddEvent(onUserStorageItems);
            Protocol.ITEM_MOVE.AddEvent(onItemMove);
            Protocol.ITEM_SELL.AddEvent(onItemSell);
            Protocol.ITEM_USE_GAME.AddEvent(onResponseItemUseGame);
            Protocol.ITEM_SEAL_OFF.AddEvent(onItemSealOff);
            Protocol.ITEM_UPGRADE.AddEvent(onItemUpgrade);
            Protocol.ITEM_UPGRADE_NEXT.AddEvent(onItemUpgradeNext);
            Protocol.ITEM_DISMANTLE.AddEvent(onItemDismantle);
            Protocol.ITEM_SOUL_GRANT.AddEvent(onItemSoulGrant);
            Protocol.ITEM_CHANGE_OPTION.AddEvent(onItemChangeOption);
            Protocol.ITEM_COSTUME_COMBINE.AddEvent(onItemCostumeCombine);
            Protocol.PET_GROWTH.AddEvent(onPetGrowth);
            Protocol.PET_UPGRADE.AddEvent(onPetUpgrade);
            Protocol.INVEN_EXPAND.AddEvent(onInvenExpand);
            Protocol.STORAGE_EXPAND.AddEvent(onStorageExpand);
        }

        private void OnDestroy()
        {
            Protocol.USER_STORAGE_ITEMS.RemoveEvent(onUserStorageItems);
            Protocol.ITEM_MOVE.RemoveEvent(onItemMove);
            Protocol.ITEM_SELL.RemoveEvent(onItemSell);
            Protocol.ITEM_USE_GAME.RemoveEvent(onResponseItemUseGame);
            Protocol.ITEM_SEAL_OFF.RemoveEvent(onItemSealOff);
            Protocol.ITEM_UPGRADE.RemoveEvent(onItemUpgrade);
            Protocol.ITEM_UPGRADE_NEXT.RemoveEvent(onItemUpgradeNext);
            Protocol.ITEM_DISMANTLE.RemoveEvent(onItemDismantle);
            Protocol.ITEM_SOUL_GRANT.RemoveEvent(onItemSoulGrant);
            Protocol.ITEM_CHANGE_OPTION.RemoveEvent(onItemChangeOption);
            Protocol.ITEM_COSTUME_COMBINE.RemoveEvent(onItemCostumeCombine);
            Protocol.PET_GROWTH.RemoveEvent(onPetGrowth);
            Protocol.PET_UPGRADE.RemoveEvent(onPetUpgrade);
            Protocol.INVEN_EXPAND.RemoveEvent(onInvenExpand);
            Protocol.STORAGE_EXPAND.RemoveEvent(onStorageExpand);
        }

        /// <summary>
        /// Unity calls this after each scene load; the reset only runs for the title scene, and
        /// setting IsNewItem here also fires onUpdateInvenUI(false).
        /// </summary>
        private void OnLevelWasLoaded(int level)
        {
            if (LoadingManager.LevelIsTitle)
            {
                itemList.Clear();
                costumeItemList.Clear();
                petItemList.Clear();
                EquipItemDic.Clear();
                InventoryCount = 0;
                mInventoryRemainTime = null;
                IsNewItem = false;
            }
        }

        #endregion


        #region Property

        /// <summary>
        /// Returns the live bag list rather than a copy, so changes made by a caller change this
        /// manager's state.
        /// </summary>
        public List<DCharItem> ItemList { get { return itemList; } }

        public List<DCharItem> CostumeItemList { get { return costumeItemList; } }

        public List<DCharItem> PetItemList { get { return petItemList; } }

        /// <summary>
        /// Set from the byte in the INVEN_EXPAND reply, so the value stays between 0 and 255.
        /// </summary>
        public int InventoryCount { get; set; }        // 최대 수용량

        /// <summary>
        /// Equipped inventory-group items stay in ItemList but do not use capacity. Example:
        /// capacity 40, three equipped bag-group slots and 38 listed items gives 40 + 3 - 38 = 5;
        /// the result goes negative if the list holds more than capacity plus equipped.
        /// </summary>
        public int RemainInventoryCount
        {                                               // 잔여 수용량
            get
            {
                int extraCount = 0;
                foreach (ItemPos pos in EquipItemDic.Keys)
                {
                    if (pos.IsInvenGroup)
                    {
                        extraCount++;
                    }
                }

                return InventoryCount + extraCount - ItemList.Count;
            }
        }

        /// <summary>
        /// Without a timer the remaining time reads as float.MaxValue, so a caller's expiry check
        /// on it never passes.
        /// </summary>
        public float InventoryRemainTime { get { return mInventoryRemainTime != null ? mInventoryRemainTime.RemainingTime : float.MaxValue; } }

        /// <summary>
        /// SendItemMove treats storage as full when this equals storageItemList.Count.
        /// </summary>
        public int StorageCount { get; set; }          // 자물쇠 창고 수용량

        public Action<bool> onUpdateInvenUI { get; set; }

        /// <summary>
        /// The private setter raises onUpdateInvenUI on every assignment, even when the value does
        /// not change.
        /// </summary>
        public bool IsNewItem    // 새로운 아이템이 있는지 체크
        {
            get { return isNewItem; }
            private set
            {
                isNewItem = value;
                CustomUtils.Execute<bool>(onUpdateInvenUI, isNewItem);
            }
        }

        #endregion


        #region Event

        /// <summary>
        /// Raised by UpdateItem after the lists have been re-sorted and their item definitions
        /// requested.
        /// </summary>
        public Action onUpdateItemList { get; set; }    // 아이템 리스트 갱신

        public Action onChangeEquipItem { get; set; }    // 장비 변경 이벤트

        public Action onUpdateSellItem { get; set; }    // 아이템 판매 이벤트

        /// <summary>
        /// Raised by every shop-related reply handler, success or failure; a failed request reports
        /// None.
        /// </summary>
        public Action<UI.GoldShop.E_ServerReceiveType> onGoldShopServerReceive { get; set; }

        public Action<UI.ContentsShop.Data.E_ServerReceiveType> onContentsShopServerReceive { get; set; }

        public Action<DCharItem> onAddItem { get; set; }

        public Action onUpdateInventoryCount { get; set; }

        public Action onUpdateStorageCount { get; set; }
        #endregion
        //------------------------------------------------------------

        #region Check Func

        public bool IsWeapon { get { return EquipItemDic.ContainsKey(ItemPos.WEAPON); } }

        #endregion


        #region Process Func

        /// <summary> 아이템 리스트 가져오기 </summary>
        public List<DCharItem> GetItemList(UI.Inventory.E_InvenMode invenMode)
        {
            // Returns the live lists for these modes; an unknown mode yields null, so callers must
            // check for it.
            switch (invenMode)
            {
                case UI.Inventory.E_InvenMode.Bag:
                    return itemList;
                case UI.Inventory.E_InvenMode.Costume:
                    return costumeItemList;
                case UI.Inventory.E_InvenMode.Pet:
                    return petItemList;
                case UI.Inventory.E_InvenMode.Storage:
                    return storageItemList;
                default:
                    return null;
            }
        }

        public List<DCharItem> GetItemList(UI.GoldShop.E_GoldShopType shopType)
        {
            switch (shopType)
            {
                // These three shop tabs get a new filtered list of bag items whose type is not
                // IsJoinable; the Costume and Pet tabs get the live lists.
                case UI.GoldShop.E_GoldShopType.Upgrade:
                case UI.GoldShop.E_GoldShopType.Decompose:
                case UI.GoldShop.E_GoldShopType.Soul:
                    return itemList.FindAll(itemInfo => !itemInfo.mItem.item_type.IsJoinable);
                case UI.GoldShop.E_GoldShopType.Costume:
                    return costumeItemList;
                case UI.GoldShop.E_GoldShopType.Pet:
                    return petItemList;
                default:
                    return null;
            }
        }

        public List<DCharItem> GetItemList(ItemPos itemPos)
        {
            // The chosen group is copied before filtering, so the result can be changed freely.
            // Callers must pass a bag, pet or costume slot: any other group leaves the source null
            // and FindAll throws.
            List<DCharItem> sourceItemList = null;

            if (itemPos.IsInvenGroup)
            {
                sourceItemList = new List<DCharItem>(itemList);
            }
            else if (itemPos.IsPetGroup)
            {
                sourceItemList = new List<DCharItem>(petItemList);
            }
            else if (itemPos.IsCostumeGroup)
            {
                sourceItemList = new List<DCharItem>(costumeItemList);
            }

            // Keeps only items that are not equipped and whose type fits exactly the asked slot.
            return sourceItemList.FindAll(itemInfo => !itemInfo.item_pos.IsCurEquipped && itemInfo.mItem.item_type.mItemPos == itemPos);
        }

        public DCharItem GetEquipItem(ItemPos itemPos)
        {
            if (itemPos == null) return null;
            // A null slot or an empty slot both give null; no exception is thrown.
            return EquipItemDic.ContainsKey(itemPos) ? EquipItemDic[itemPos] : null;
        }

        /// <summary>
        /// Which overload runs depends on the argument's static type: a long matches item_no, the
        /// unique instance number, and an int matches item_id, the item code. An unknown group logs
        /// an error and searches an empty list, so the result is null.
        /// </summary>
        public DCharItem GetItem (ItemPos itemPos, long itemNo)
        {
            List<DCharItem> sourceItemList = getItemList(itemPos);
            if (sourceItemList == null) return null;
            return sourceItemList.Find(info => info.item_no == itemNo);
        }

        /// <summary>
        /// Matches on item_id, so with several stacks or copies of one code only the first one in
        /// list order is returned.
        /// </summary>
        public DCharItem GetItem (ItemPos itemPos, int itemCode)
        {
            List<DCharItem> sourceItemList = getItemList(itemPos);
            if (sourceItemList == null) return null;
            return sourceItemList.Find(info => info.item_id == itemCode);
        }

        #endregion


        #region Send Func

        public void SendUserStorageItems()
        {
            // Once set, this flag is not cleared anywhere in this class, so later calls send
            // nothing.
            if (isCheckStorage)
            {
                return;
            }
            isCheckStorage = true;

            Protocol.USER_STORAGE_ITEMS.Send();
        }

        /// <summary>
        /// Returns true once the request is sent and false when a local check blocks it; job, level
        /// and capacity failures also show a notice. A size of 0 means the item's whole size is
        /// moved.
        /// </summary>
        public bool SendItemMove(DCharItem itemInfo, bool isToStorage = false, short size = 0)
        {
            if (itemInfo == null) return false;

            ItemPos fromItemPos = itemInfo.item_pos;
            ItemPos toItemPos;
            
            // Items leaving storage always go to the bag; otherwise the target is storage when
            // asked, or the item's equip slot.
            if (fromItemPos.IsStorageGroup)
            {
                toItemPos = ItemPos.INVEN;
            }
            else
            {
                toItemPos = isToStorage ? ItemPos.STORAGE : itemInfo.ToEquipPosition;
            }

            // 장착 여부 판단
            if (toItemPos.IsCurEquipped)
            {
                // The job and level rules apply only when the target is an equipped slot.
                if (CharacterManager.Instance == null) return false;

                // 직업 체크
                if (!Job.BaseJob.Compare(itemInfo.mItem.item_job, CharacterManager.Instance.CharacterJob.e_Job))
                {
                    LocalUtil.ShowNotice(E_LocalizeKey.A427);
                    return false;
                }

                // 레벨 체크
                if (SaveDataManager.Instance == null) return false;

                // Only the first EQUIP_LEVEL_DEC option is counted. Example: an item of level 50
                // with a reduction of 5 needs level 45, so a level 44 player gets notice A428 and
                // a level 45 player may equip it.
                SkillOption pureItemOption = itemInfo.SkillOptionList.Find(a => a.OptionType == ItemOptionType.EQUIP_LEVEL_DEC);
                int equipLimitLevel = itemInfo.mItem.level - (pureItemOption != null ? pureItemOption.Value : 0);

                if (SaveDataManager.Instance.m_PlayerLevel < equipLimitLevel)
                {
                    LocalUtil.ShowNotice(E_LocalizeKey.A428);
                    return false;
                }
            }

            // 개인 창고 용량 초과 체크
            if (toItemPos == ItemPos.STORAGE && StorageCount == storageItemList.Count)
            {
                // 합칠수 있는 아이템일 경우 개인 창고에 해당 아이템이 존재하는지 체크
                if (itemInfo.mItem.item_type.IsJoinable)
                {
                    // 개인 창고에 아이템이 존재할 경우 합치기 가능
                    if (GetItem(ItemPos.STORAGE, itemInfo.item_id) == null)
                    {
                        // Full storage still takes a joinable item when a stack with the same
                        // item_id is already stored, since it can merge there; item_id is an int,
                        // so the item-code overload of GetItem is used.
                        LocalUtil.ShowNotice(E_LocalizeKey.A903);
                        return false;
                    }
                }
                // 합칠 수 없는 아이템일 경우 개인 창고 수용량 초과
                else
                {
                    LocalUtil.ShowNotice(E_LocalizeKey.A903);
                    return false;
                }
            }

            // Key "1" is the source slot key, "2" the target slot key, "3" the item_no and "4" the
            // amount to move.
            SFSObject sedData = SFSObject.NewInstance();
            sedData.PutByte("1", fromItemPos.Key);
            sedData.PutByte("2", toItemPos.Key);
            sedData.PutLong("3", itemInfo.item_no);
            sedData.PutShort("4", size != 0 ? size : itemInfo.size);

            Protocol.ITEM_MOVE.Send(sedData);
            return true;
        }

        /// <summary>
        /// The source and amount come from the first item only, so every item in the list is
        /// expected to share that place and size. An empty or null list sends nothing.
        /// </summary>
        public void SendItemSell(List<DCharItem> itemInfoList)
        {
            if (itemInfoList == null || itemInfoList.Count == 0) return;

            SFSObject sedData = SFSObject.NewInstance();
            // The test is equality with STORAGE itself, not membership in the storage group; every
            // other position is sent as INVEN.
            sedData.PutByte("1", (itemInfoList[0].item_pos == ItemPos.STORAGE) ? ItemPos.STORAGE.Key : ItemPos.INVEN.Key);
            sedData.PutLongArray("2", itemInfoList.ConvertAll<long>(a => a.item_no).ToArray());
            sedData.PutShort("3", itemInfoList[0].size);
            Protocol.ITEM_SELL.Send(sedData);
        }

        /// <summary>
        /// Sells count units of one stack, where the list overload sends the first item's full
        /// size.
        /// </summary>
        public void SendItemSell(DCharItem itemInfo, short count)
        {
            if (itemInfo == null) return;

            SFSObject sedData = SFSObject.NewInstance();
            sedData.PutByte("1", (itemInfo.item_pos == ItemPos.STORAGE) ? ItemPos.STORAGE.Key : ItemPos.INVEN.Key);
            sedData.PutLongArray("2", new long[] { itemInfo.item_no });
            sedData.PutShort("3", count);
            Protocol.ITEM_SELL.Send(sedData);
        }

        public void SendPortion(UsableItemManager.E_USABLE_TYPE type)
        {
            // Any type other than HPPotion uses the MP slot; the dictionary indexer throws
            // KeyNotFoundException when that slot is empty.
            int itemId = EquipItemDic[(type == UsableItemManager.E_USABLE_TYPE.HPPotion) ? ItemPos.HP : ItemPos.MP].item_id;

            // Scenes whose loaded name contains "Intro0" send no use request.
            if (!LoadingManager.loadedLevelName.Contains("Intro0"))
            {
                SFSObject sedData = SFSObject.NewInstance();
                sedData.PutInt("1", itemId);

                // The same handler is also registered on this channel in Awake.
                Protocol.ITEM_USE_GAME.Send(sedData, onResponseItemUseGame);
            }
        }

        public void SendItemSealOff(DCharItem itemInfo)
        {
            if (itemInfo == null) return;
            // Unsealed items return without a request.
            if (!itemInfo.IsSeal) return;

            SFSObject sedData = SFSObject.NewInstance();
            sedData.PutLong("1", itemInfo.item_no);
            sedData.PutInt("2", itemInfo.item_id);

            Protocol.ITEM_SEAL_OFF.Send(sedData);
        }

        /// <summary> 아이템 강화 </summary>
        public void SendItemUpgrade(DCharItem mainItem, List<DCharItem> subItemList, byte expStoneCount, byte luckStoneCount)
        {
            // subItemList must not be null, because ConvertAll is called on it; an empty list
            // sends an empty array.
            if (mainItem == null) return;

            SFSObject sedData = SFSObject.NewInstance();
            sedData.PutLong("1", mainItem.item_no);
            sedData.PutLongArray("2", subItemList.ConvertAll<long>(a => a.item_no).ToArray());
            sedData.PutByte("3", expStoneCount);
            sedData.PutByte("4", luckStoneCount);

            Protocol.ITEM_UPGRADE.Send(sedData);

            // The analytics calls are made once per material item, and they run when the request
            // is sent, before the server has answered.
            for (int i = 0; i < subItemList.Count; i++)
            {
                ADBrixManager.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.Enhance50);
                ADBrixManager.Instance.retention(ADBrixManager.ADBrixRetention.Upgradequip);
            }

            ADBrixManager.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.UpgradeFirstEquip);
        }

        /// <summary> 아이템 승급 </summary>
        public void SendItemUpgradeNext(DCharItem mainItem)
        {
            // Only the item number is sent; the reply carries the new gold and the changed items.
            if (mainItem == null) return;

            SFSObject sedData = SFSObject.NewInstance();
            sedData.PutLong("1", mainItem.item_no);

            Protocol.ITEM_UPGRADE_NEXT.Send(sedData);
        }

        /// <summary>
        /// No null guard: a null list throws, and an empty list sends an empty array.
        /// </summary>
        public void SendItemDismantle(List<DCharItem> itemInfoList)
        {
            SFSObject sedData = SFSObject.NewInstance();
            sedData.PutLongArray("1", itemInfoList.ConvertAll<long>(a => a.item_no).ToArray());

            Protocol.ITEM_DISMANTLE.Send(sedData);
        }

        /// <summary>
        /// 영혼 부여 프로토콜
        /// </summary>
        /// <param name="itemInfo">영혼을 부여할 아이템 정보</param>
        /// <param name="optionPosition">영혼을 부여할 아이템 옵션 위치</param>
        /// <param name="soulCount">사용할 영혼 수</param>
        public void SendItemSoulGrant(DCharItem itemInfo, byte optionPosition, short soulCount)
        {
            if (itemInfo == null) return;

            SFSObject sedData = SFSObject.NewInstance();
            sedData.PutLong("1", itemInfo.item_no);
            sedData.PutByte("2", optionPosition);
            sedData.PutShort("3", soulCount);

            Protocol.ITEM_SOUL_GRANT.Send(sedData);
        }

        /// <summary>
        /// 속성 변경 프로토콜
        /// </summary>
        /// <param name="itemNo">속성을 변경할 아이템 번호</param>
        public void SendItemChangeOption(long itemNo)
        {
            SFSObject sedData = SFSObject.NewInstance();
            sedData.PutLong("1", itemNo);

            Protocol.ITEM_CHANGE_OPTION.Send(sedData);
        }

        /// <summary>
        /// 코스튬 조합 프로토콜
        /// </summary>
        /// <param name="main_item_no">코스튬 조합 전용 상자</param>
        /// <param name="sub_item_no">조합을 할 코스튬 아이템 번호</param>
        /// <param name="shape_scroll_no">외형 변경 주문서 번호</param>
        /// <param name="option_scroll_no">능력치 추가 주문서 번호</param>
        /// <param name="grade_scroll_no">등급 변경 주문서 번호</param>
        public void SendItemCostumeCombine(long main_item_no, long sub_item_no, long shape_scroll_no, long option_scroll_no, long grade_scroll_no)
        {
            // 상자와 코스튬 번호가 0인 경우 실행되지 않도록 리턴
            if (main_item_no == 0 || sub_item_no == 0) return;

            SFSObject sedData = SFSObject.NewInstance();
            sedData.PutLong("1", main_item_no); // 코스튬 조합 전용 상자
            sedData.PutLong("2", sub_item_no); // 조합을 할 코스튬 아이템 번호
            // Zero means that scroll is not used, so its key is left out instead of being sent as
            // 0.
            if (shape_scroll_no != 0) sedData.PutLong("3", shape_scroll_no); // 외형 변경 주문서 번호
            if (option_scroll_no != 0) sedData.PutLong("4", option_scroll_no); // 능력치 추가 주문서 번호
            if (grade_scroll_no != 0) sedData.PutLong("5", grade_scroll_no); // 등급 변경 주문서 번호

            Protocol.ITEM_COSTUME_COMBINE.Send(sedData);
        }

        /// <summary>
        /// 펫 영혼 부여 프로토콜
        /// </summary>
        /// <param name="itemInfo">영혼을 부여할 아이템 정보</param>
        /// <param name="subItemList">재료 아이템</param>
        /// <param name="luckStoneCount">행운의 돌 개수</param>
        /// <param name="foodSCount">간식 개수</param>
        /// <param name="foodMCount">식사 개수</param>
        /// <param name="foodLCount">디저트 개수</param>
        public void SendPetGrowth(DCharItem itemInfo, List<DCharItem> subItemList, int luckStoneCount, short foodSCount = 0, short foodMCount = 0, short foodLCount = 0)
        {
            if (itemInfo == null) return;

            SFSObject sedData = SFSObject.NewInstance();
            sedData.PutLong("1", itemInfo.item_no);
            // As in SendItemUpgrade, subItemList must not be null.
            sedData.PutLongArray("2", subItemList.ConvertAll<long>(a => a.item_no).ToArray());
            sedData.PutShort("3", foodSCount);
            sedData.PutShort("4", foodMCount);
            sedData.PutShort("5", foodLCount);
            // The cast keeps only the low 8 bits, so 300 would be sent as 44.
            sedData.PutByte("6", (byte)luckStoneCount);

            Protocol.PET_GROWTH.Send(sedData);
        }

        /// <summary>
        /// 펫 진화 프로토콜
        /// </summary>
        /// <param name="itemInfo">진화할 펫</param>
        public void SendPetUpgrade(DCharItem itemInfo)
        {
            if (itemInfo == null) return;

            SFSObject sedData = SFSObject.NewInstance();
            sedData.PutLong("1", itemInfo.item_no);

            Protocol.PET_UPGRADE.Send(sedData);
        }

        /// <summary>
        /// 가방 확장 프로토콜
        /// </summary>
        /// <param name="isUseDia">다이아 사용 여부</param>
        public void SendInvenExpand(bool isUseDia)
        {
            SFSObject sedData = SFSObject.NewInstance();
            // The charge type goes out as one byte: DIA when isUseDia is true, GOLD otherwise.
            sedData.PutByte("1", (isUseDia ? (byte)ItemChargeType.DIA : (byte)ItemChargeType.GOLD));

            Protocol.INVEN_EXPAND.Send(sedData);
        }

        /// <summary>
        /// 개인 창고 확장 프로토콜
        /// </summary>
        public void SendStorageExpand()
        {
            // The request has no payload; the reply brings the new capacity and diamond count.
            Protocol.STORAGE_EXPAND.Send();
        }

        #endregion


        #region On Event Func

        private void onUserStorageItems(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            // A success reply without key "1" changes nothing and does not refresh the UI.
            if (isSuccess)
            {
                if (sfsObject.ContainsKey("1"))
                {
                    // 수신 데이터 처리
                    ISFSArray dArray = sfsObject.GetSFSArray("1");

                    // Codes from key "4" of each entry are collected first, so a single
                    // ReadItemList call covers the whole batch before any DCharItem is built.
                    List<int> itemCodes = new List<int>();

                    for (int i = 0; i < dArray.Count; i++)
                    {
                        itemCodes.Add(dArray.GetSFSObject(i).GetInt("4"));
                    }

                    // 정보 갱신
                    ItemDataManager.Instance.ReadItemList(itemCodes);

                    // 인벤토리에 추가
                    for (int i = 0; i < dArray.Count; ++i)
                    {
                        // Each entry is added through AddItemInfo, which files it by item_pos and,
                        // outside the title scene, sets the new-item flag.
                        DCharItem itemInfo = new DCharItem(dArray.GetSFSObject(i), SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gender, false);
                        AddItemInfo(itemInfo);
                    }

                    // The list refresh runs once for the whole batch, not once per item.
                    UpdateItem();
                }
            }
            else
            {
                UI.MessageBox.MessageBoxUIManager.ShowOK(rCode.Message);
            }
        }

        private void onItemMove(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                // Both arrays go in with isNewCheck false, so moving items does not mark them as
                // new; the refresh runs once after both.
                ProcessCharItemUpdate(sfsObject, "1", false);
                ProcessCharItemUpdate(sfsObject, "2", false);

                UpdateItem();
            }
            else
            {
                UI.MessageBox.MessageBoxUIManager.ShowOK(rCode.Message);
            }
        }

        /// <summary> 아이템을 판매 처리합니다. </summary>
        private void onItemSell(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                int diffGold = 0;

                if (sfsObject.ContainsKey("1"))
                {
                    // Key "1" is the new gold total, and the gain is worked out against the stored
                    // value. Example: 1000 stored and 1250 received gives a gain of 250 in the
                    // A225 line. Without player data the old value counts as 0 and nothing is
                    // stored.
                    int goldValue = sfsObject.GetInt("1");
                    diffGold = goldValue - (SaveDataManager.IsPlayerData ? SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold : 0);

                    if (SaveDataManager.IsPlayerData)
                    {
                        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold = goldValue;
                    }
                }

                // Keys "2" and "3" each carry item changes, and either one may be missing.
                ProcessCharItemUpdate(sfsObject, "2");
                ProcessCharItemUpdate(sfsObject, "3");

                // onUpdateSellItem fires before UpdateItem has re-sorted the lists and raised
                // onUpdateItemList.
                CustomUtils.Execute(onUpdateSellItem);

                UpdateItem();

                string message = LocalUtil.ToText(E_LocalizeKey.A224);
                // Without a gold key, or with no gain, only the A224 text is shown.
                if (diffGold > 0)
                {
                    message += "\n\n" + LocalUtil.ToText(E_LocalizeKey.A225, diffGold);
                }

                LocalUtil.ShowNotice(message);
            }
            else
            {
                UI.MessageBox.MessageBoxUIManager.ShowOK(rCode.Message);
            }
        }

        private void onResponseItemUseGame(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                // Entries are applied without requesting their definitions first, and no
                // UpdateItem follows; only the usable-item UI is refreshed.
                ISFSArray itemInfoGroup = sfsObject.GetSFSArray("1");

                for (int i = 0; i < itemInfoGroup.Count; ++i)
                {
                    DCharItemUpdate.UpdateHelper(itemInfoGroup.GetSFSObject(i), true);
                }

                UsableItemManager.Instance.ItemUIUpdate();
            }
            else
            {
                UI.MessageBox.MessageBoxUIManager.ShowOK(rCode.Message);
            }
        }

        private void onItemSealOff(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                // CreateUI is attached only while this reply is applied, so only onAddItem raised
                // during this window opens the unseal screen; it is removed again right after the
                // refresh.
                onAddItem += UI.UnSealProduction.UnSealProductionUIManager.CreateUI;

                ProcessCharItemUpdate (sfsObject, "1");

                UpdateItem();

                onAddItem -= UI.UnSealProduction.UnSealProductionUIManager.CreateUI;
            }
            else
            {
                UI.MessageBox.MessageBoxUIManager.ShowOK(rCode.Message);
            }
        }

        /// <summary> 아이템 강화 응답 처리 </summary>
        private void onItemUpgrade(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            UI.GoldShop.E_ServerReceiveType returnType = UI.GoldShop.E_ServerReceiveType.None;

            if (isSuccess)
            {
                // Unlike onItemChangeOption, the gold write here does not check IsPlayerData
                // first.
                SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold = sfsObject.GetInt("1");
                ProcessCharItemUpdate(sfsObject, "2");

                // The server sends 1 for a big (jackpot) upgrade; any other byte is a normal
                // upgrade.
                bool isSuccValue = (sfsObject.GetByte("3") == 1);

                // The lists are refreshed before the shop callbacks run, so their handlers read
                // the updated items.
                UpdateItem();

                returnType = isSuccValue ? UI.GoldShop.E_ServerReceiveType.ItemBigUpgrade : UI.GoldShop.E_ServerReceiveType.ItemUpgrade;
            }
            else
            {
                UI.MessageBox.MessageBoxUIManager.ShowOK(rCode.Message);
            }

            CustomUtils.Execute(onGoldShopServerReceive, returnType);
            // The cast keeps the number and not the name, so the two enums' values must line up
            // for the second shop to get the right outcome.
            CustomUtils.Execute(onContentsShopServerReceive, (UI.ContentsShop.Data.E_ServerReceiveType)returnType);
        }

        /// <summary> 아이템 승급 응답 처리 </summary>
        private void onItemUpgradeNext(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            UI.GoldShop.E_ServerReceiveType returnType = UI.GoldShop.E_ServerReceiveType.None;

            if (isSuccess)
            {
                // Analytics are sent only on success, unlike SendItemUpgrade, which sends them
                // before the reply.
                ADBrixManager.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.PromotionFirstEquip);
                ADBrixManager.Instance.retention(ADBrixManager.ADBrixRetention.PromotionEquip);

                SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold = sfsObject.GetInt("1");
                ProcessCharItemUpdate(sfsObject, "2");

                UpdateItem();

                returnType = UI.GoldShop.E_ServerReceiveType.ItemUpgradeNext;
            }
            else
            {
                UI.MessageBox.MessageBoxUIManager.ShowOK(rCode.Message);
            }

            CustomUtils.Execute(onGoldShopServerReceive, returnType);
            CustomUtils.Execute(onContentsShopServerReceive, (UI.ContentsShop.Data.E_ServerReceiveType)returnType);
        }

        /// <summary> 아이템 분해 응답 처리 </summary>
        private void onItemDismantle(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            UI.GoldShop.E_ServerReceiveType returnType = UI.GoldShop.E_ServerReceiveType.None;

            if (isSuccess)
            {
                // Key "1" carries the removed materials and any items given back.
                ProcessCharItemUpdate(sfsObject, "1");

                UpdateItem();

                returnType = UI.GoldShop.E_ServerReceiveType.ItemDecompose;
            }
            else
            {
                UI.MessageBox.MessageBoxUIManager.ShowOK(rCode.Message);
            }

            CustomUtils.Execute(onGoldShopServerReceive, returnType);
            CustomUtils.Execute(onContentsShopServerReceive, (UI.ContentsShop.Data.E_ServerReceiveType)returnType);
        }

        /// <summary> 영혼 부여 응답 처리 </summary>
        private void onItemSoulGrant(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            UI.GoldShop.E_ServerReceiveType returnType = UI.GoldShop.E_ServerReceiveType.None;

            if (isSuccess)
            {
                // The first-time analytics event fires before the items are updated.
                ADBrixManager.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.Enchant10);

                ProcessCharItemUpdate(sfsObject, "1");

                UpdateItem();

                returnType = UI.GoldShop.E_ServerReceiveType.SoulEnchant;
            }
            else
            {
                UI.MessageBox.MessageBoxUIManager.ShowOK(rCode.Message);
            }

            CustomUtils.Execute(onGoldShopServerReceive, returnType);
            CustomUtils.Execute(onContentsShopServerReceive, (UI.ContentsShop.Data.E_ServerReceiveType)returnType);
        }

        /// <summary> 속성 변경 응답 처리 </summary>
        private void onItemChangeOption (bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            UI.GoldShop.E_ServerReceiveType returnType = UI.GoldShop.E_ServerReceiveType.None;

            if (isSuccess)
            {
                // Gold is stored only when player data exists; the item update runs either way.
                if (SaveDataManager.IsPlayerData)
                {
                    SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold = sfsObject.GetInt("1");
                }

                ProcessCharItemUpdate(sfsObject, "2");

                UpdateItem();

                returnType = UI.GoldShop.E_ServerReceiveType.ChangeOption;
            }
            else
            {
                UI.MessageBox.MessageBoxUIManager.ShowOK(rCode.Message);
            }

            CustomUtils.Execute(onGoldShopServerReceive, returnType);
            CustomUtils.Execute(onContentsShopServerReceive, (UI.ContentsShop.Data.E_ServerReceiveType)returnType);
        }

        /// <summary>
        /// 코스튬 조합에 대한 응답 처리
        /// </summary>
        /// <param name="isSuccess"></param>
        /// <param name="sfsObject"></param>
        /// <param name="rCode"></param>
        private void onItemCostumeCombine(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            UI.GoldShop.E_ServerReceiveType returnType = UI.GoldShop.E_ServerReceiveType.None;

            if (isSuccess)
            {
                // Key "1" carries the result, including any box and scrolls used up.
                ProcessCharItemUpdate(sfsObject, "1");

                UpdateItem();

                returnType = UI.GoldShop.E_ServerReceiveType.CostumeCompose;
            }
            else
            {
                UI.MessageBox.MessageBoxUIManager.ShowOK(rCode.Message);
            }

            CustomUtils.Execute(onGoldShopServerReceive, returnType);
            CustomUtils.Execute(onContentsShopServerReceive, (UI.ContentsShop.Data.E_ServerReceiveType)returnType);
        }

        /// <summary> 펫 성장 응답 처리 </summary>
        private void onPetGrowth(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            UI.GoldShop.E_ServerReceiveType returnType = UI.GoldShop.E_ServerReceiveType.None;

            if (isSuccess)
            {
                ProcessCharItemUpdate(sfsObject, "1");

                // Only the presence of key "2" decides whether this counts as big growth; its
                // content is not read here.
                bool containsLevelUpItem = sfsObject.ContainsKey("2");

                UpdateItem();

                returnType = containsLevelUpItem ? UI.GoldShop.E_ServerReceiveType.PetBigGrowth : UI.GoldShop.E_ServerReceiveType.PetGrowth;
            }
            else
            {
                UI.MessageBox.MessageBoxUIManager.ShowOK(rCode.Message);
            }

            CustomUtils.Execute(onGoldShopServerReceive, returnType);
            CustomUtils.Execute(onContentsShopServerReceive, (UI.ContentsShop.Data.E_ServerReceiveType)returnType);
        }

        private void onPetUpgrade(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            UI.GoldShop.E_ServerReceiveType returnType = UI.GoldShop.E_ServerReceiveType.None;

            if (isSuccess)
            {
                // The payload is handed only to the CharUpdateData constructor;
                // ProcessCharItemUpdate and UpdateItem are not called in this handler.
                CharUpdateData implementationData = new CharUpdateData(sfsObject.GetSFSObject("1"));

                returnType = UI.GoldShop.E_ServerReceiveType.PetEvolution;
            }
            else
            {
                UI.MessageBox.MessageBoxUIManager.ShowOK(rCode.Message);
            }

            CustomUtils.Execute(onGoldShopServerReceive, returnType);
            CustomUtils.Execute(onContentsShopServerReceive, (UI.ContentsShop.Data.E_ServerReceiveType)returnType);
        }

        private void onInvenExpand(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                // Capacity comes as a byte, and the timer value is scaled by 0.001 in
                // SetInvenRemainTime, so 90000 becomes 90.0.
                InventoryCount = sfsObject.GetByte("1");

                int invenRemainTime = sfsObject.GetInt("2");
                SetInvenRemainTime(invenRemainTime);

                // Diamonds are updated only when the reply has key "3" and
                // SaveDataManager.IsManager is true.
                if (sfsObject.ContainsKey("3") && SaveDataManager.IsManager)
                {
                    SaveDataManager.Instance.SaveData.Dia = sfsObject.GetInt("3");
                }

                LocalUtil.ShowNotice(E_LocalizeKey.A232);
                CustomUtils.Execute(onUpdateInventoryCount);
            }
            else
            {
                UI.MessageBox.MessageBoxUIManager.ShowOK(rCode.Message);
            }
        }

        private void onStorageExpand(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                if (SaveDataManager.IsManager)
                {
                    SaveDataManager.Instance.SaveData.Dia = sfsObject.GetInt("1");
                }

                // Storage capacity comes as a byte, so it lies between 0 and 255.
                StorageCount = sfsObject.GetByte("2");

                LocalUtil.ShowNotice(E_LocalizeKey.A124);
                CustomUtils.Execute(onUpdateStorageCount);
            }
            else
            {
                UI.MessageBox.MessageBoxUIManager.ShowOK(rCode.Message);
            }
        }

        #endregion


        #region External Call Func

        /// <summary> 반환 값은 획득하였을 경우의 보물상자 아이템 코드 </summary>
        public int ProcessCharItemUpdate (ISFSObject sfsObject, string key, bool isNewCheck = true)
        {
            // Stays 0 through this method and is returned unchanged.
            int treasureItemCode = 0;

            // A copy of the map taken before the update, compared afterwards so onChangeEquipItem
            // fires only when the equipped set really changed; with a missing key the maps stay
            // equal and no event fires.
            Dictionary<ItemPos, DCharItem> oldEquipDic = new Dictionary<ItemPos, DCharItem>(EquipItemDic);

            if (sfsObject.ContainsKey(key))
            {
                // 수신 데이터 처리
                ISFSArray itemInfoGroup = sfsObject.GetSFSArray(key);

                // Two passes: first every code from key "4" is collected for one ReadItemList
                // call, then each entry is applied in the original order.
                List<ISFSObject> dataContainer = new List<ISFSObject>();
                List<int> itemCodes = new List<int>(itemInfoGroup.Count);

                // itemCodes에 갱신해야할 아이템 코드들을 담아준다
                for (int i = 0; i < itemInfoGroup.Count; i++)
                {
                    ISFSObject selObj = itemInfoGroup.GetSFSObject(i);
                    dataContainer.Add(selObj);
                    itemCodes.Add(selObj.GetInt("4"));
                }

                // 아이템 정보 갱신
                ItemDataManager.Instance.ReadItemList(itemCodes);

                // 정보 갱신
                for (int i = 0; i < dataContainer.Count; i++)
                {
                    // isNewCheck is passed through unchanged, so item moves can avoid setting the
                    // new-item mark.
                    DCharItemUpdate.UpdateHelper(dataContainer[i], isNewCheck);
                }
            }

            // 이전에 착용중이던 아이템 리스트와 변경 후의 아이템 리스트가 다를 때만 이벤트를 호출시킨다.
            if (!CustomUtils.DicEquals(oldEquipDic, EquipItemDic))
            {
                CustomUtils.Execute(onChangeEquipItem);
            }

            return treasureItemCode;
        }

        public void AddItemInfo(DCharItem itemInfo)
        {
            // itemInfo must not be null, and items whose definition is missing are logged and
            // dropped.
            if (isNullItem(itemInfo)) return;

            // An unknown position group gets a throwaway list from getItemList, so the item is not
            // kept, though its slot entry and the events still go ahead. Duplicate item_no values
            // are not checked.
            getItemList(itemInfo.item_pos).Add(itemInfo);
            setEquipDic(itemInfo);

            // Items loaded on the title scene do not set the new-item flag.
            if (!LoadingManager.LevelIsTitle)
            {
                IsNewItem = true;
            }

            CustomUtils.Execute(onAddItem, itemInfo);
        }

        public void RemoveItemInfo(DCharItem itemInfo)
        {
            if (isNullItem(itemInfo)) return;

            List<DCharItem> sourceItemList = getItemList(itemInfo.item_pos);

            // Looks only in the list for the passed item's item_pos, so the item must be at the
            // same position it was added under; only the first match is removed.
            DCharItem findInfo = sourceItemList.Find(info => info.item_no == itemInfo.item_no);
            if (findInfo != null)
            {
                sourceItemList.Remove(findInfo);
            }

            // The slot entry is cleared even when no list entry was found, but only if it holds
            // this same item_no.
            setUnequipDic(itemInfo);
        }

        // UI 호출
        public void UpdateItem()
        {
            if (ItemDataManager.Instance != null)
            {
                // The helper also sorts all four lists in place; that sort is the only ordering
                // step in this class, so lists stay unsorted until UpdateItem runs.
                List<int> totalItemCodes = getItemCodeHashSet(itemList, costumeItemList, petItemList, storageItemList);
                ItemDataManager.Instance.ReadItemList(totalItemCodes);
            }

            // onUpdateItemList fires even when ItemDataManager is missing.
            CustomUtils.Execute(onUpdateItemList);
        }

        public void SetInvenRemainTime(int invenRemainTime)
        {
            mInventoryRemainTime = null;
            // The timer is replaced each time rather than changed, so a call restarts it from the
            // new value.
            mInventoryRemainTime = new RemainTime<float>(invenRemainTime * 0.001f);
        }

        public void UpdateRemainNewItem()
        {
            // Clears the flag only when no bag, costume or pet item is still new; storage items
            // are not checked.
            if (!IsNewItem) return;

            for (int i = 0; i < itemList.Count; i++)
            {
                if (itemList[i].IsNew) return;
            }

            for (int i = 0; i < costumeItemList.Count; i++)
            {
                if (costumeItemList[i].IsNew) return;
            }

            for (int i = 0; i < petItemList.Count; i++)
            {
                if (petItemList[i].IsNew) return;
            }

            IsNewItem = false;
        }
        #endregion


        #region Interior Call Func

        private bool isNullItem(DCharItem itemInfo)
        {
            // A null itemInfo throws here, so callers must pass an item; a missing definition is
            // logged with the item_id and counted as null.
            if (itemInfo.mItem == null)
            {
                Constants.LogError("존재하지 않는 아이템 정보가 왔습니다. ID:", itemInfo.item_id);
                return true;
            }

            return false;
        }

        private List<DCharItem> getItemList(ItemPos itemPos)
        {
            // The groups are tried in order: bag, costume, pet, then storage. An unknown group
            // logs an error and returns a new empty list, so additions to it are lost and lookups
            // find nothing.
            if (itemPos.IsInvenGroup)
            {
                return itemList;
            }
            else if (itemPos.IsCostumeGroup)
            {
                return costumeItemList;
            }
            else if (itemPos.IsPetGroup)
            {
                return petItemList;
            }
            else if (itemPos.IsStorageGroup)
            {
                return storageItemList;
            }
            else
            {
                Constants.LogError("정의되지 않는 PositionGroup입니다. 서버와의 Enum을 통일하시기 바랍니다.");
                return new List<DCharItem>();
            }
        }

        /// <summary>
        /// Returns a List of distinct item_ids in first-seen order, or null when the array itself
        /// is null; null lists inside it are skipped.
        /// </summary>
        private List<int> getItemCodeHashSet(params List<DCharItem>[] itemInfoList)
        {
            if (itemInfoList == null)
            {
                return null;
            }

            List<int> itemCodeHashSet = new List<int>();

            for (int i = 0; i < itemInfoList.Length; i++)
            {
                if (itemInfoList[i] == null)
                {
                    continue;
                }

                // 정렬로직 삽입 후, 최우선적으로 읽어오도록 함
                itemInfoList [i].Sort( (DCharItem x, DCharItem y) => 
                    {
                        int itemTypeCompare, levelCompare, itemGradeCompare, itemIdCompare, itemNoCompare;
                    
                        itemTypeCompare = x.mItem.item_type.Key.CompareTo(y.mItem.item_type.Key);
                        levelCompare = itemTypeCompare != 0 ? itemTypeCompare : x.mItem.level.CompareTo(y.mItem.level);
                        itemGradeCompare = levelCompare != 0 ? levelCompare : x.mItem.item_grade.CompareTo(y.mItem.item_grade);
                        itemIdCompare = itemGradeCompare != 0 ? itemGradeCompare : x.item_id.CompareTo(y.item_id);
                        itemNoCompare = itemIdCompare != 0 ? itemIdCompare : x.item_no.CompareTo(y.item_no);
                        
                        return itemNoCompare;
                    }
                );

                for (int j = 0; j < itemInfoList[i].Count; j++)
                {
                    // Contains scans the list, so deduplication costs grow with the square of the
                    // distinct codes.
                    if (!itemCodeHashSet.Contains(itemInfoList[i][j].item_id))
                    {
                        itemCodeHashSet.Add(itemInfoList[i][j].item_id);
                    }
                }
            }

            return itemCodeHashSet;
        }

        private void setEquipDic(DCharItem itemInfo)
        {
            // Only items at an equipped position enter the map.
            if (itemInfo.item_pos.IsCurEquipped)
            {
                // The entry is removed first so re-adding the same item_no does not throw; a slot
                // already holding a different item_no still makes Add throw ArgumentException.
                setUnequipDic(itemInfo);

                EquipItemDic.Add(itemInfo.item_pos, itemInfo);
            }
        }

        private void setUnequipDic(DCharItem itemInfo)
        {
            ItemPos tpyOfItemPos = itemInfo.mItem.item_type.mItemPos;
            // Types without a slot have nothing to remove.
            if (tpyOfItemPos == null) return;

            // The entry is removed only when it holds this same item_no, so removing an item that
            // is not equipped leaves the slot's current item in place.
            if (EquipItemDic.ContainsKey(tpyOfItemPos) && EquipItemDic[tpyOfItemPos].item_no == itemInfo.item_no)
            {
                EquipItemDic.Remove(tpyOfItemPos);
            }
        }

        #endregion
    }
    #endregion
}
