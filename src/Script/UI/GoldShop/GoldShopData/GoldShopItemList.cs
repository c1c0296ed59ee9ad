/*
 * Describes one gold shop page's material lists: for each list type, a subclass says whether it
 * shows, how items are selected, what the description text is and which inventory items are
 * offered. The base holds the slot limits passed to its constructor and maps list types to them.
 * It also gives subclasses two comparers, plus helpers that collect items by basis item and build
 * a description with a size limit.
 */
using Script.Data.Enum;
using System.Collections.Generic;
using Script.GameSystem.Manager;

namespace Script.UI.GoldShop.GoldShopData
{
    public abstract class GoldShopItemList
    {
        /// <summary>
        /// MaxItem and MaxItemSize limit the Sub and Decompose lists, and MaxItem2 and MaxItemSize2
        /// limit the Assist list; GetMaxItem and GetMaxItemSize apply this mapping.
        /// </summary>
        public readonly int MaxItem;
        public readonly int MaxItemSize;
        public readonly int MaxItem2;
        public readonly int MaxItemSize2;

        public abstract bool GetIsShowList(E_MaterialListType listType);

        public abstract E_SelectType GetSelectType(E_MaterialListType listType);

        public abstract string GetDescription(E_MaterialListType listType);

        public abstract List<DCharItem> GetItemList(E_MaterialListType listType, DCharItem mainItemInfo);

        /// <summary>
        /// 장착 아이템 위에 올려지도록 소팅
        /// </summary>
        protected System.Comparison<DCharItem> sortByEquip = delegate(DCharItem a, DCharItem b)
        {
            // bool.CompareTo ranks true above false, so negating it puts equipped items first, and
            // ties fall back to ascending item_id. Example: an equipped item with id 50 compared
            // with an unequipped one with id 10 gives -1, so 50 comes first.
            int value = -a.item_pos.IsCurEquipped.CompareTo(b.item_pos.IsCurEquipped);
            return (value == 0) ? a.item_id.CompareTo(b.item_id) : value;
        };

        protected System.Comparison<DCharItem> sort = delegate(DCharItem a, DCharItem b)
        {
            return a.item_id.CompareTo(b.item_id);
        };

        public GoldShopItemList(int maxItem, int maxItemSize, int maxItem2, int maxItemSize2)
        {
            MaxItem = maxItem;
            MaxItemSize = maxItemSize;
            MaxItem2 = maxItem2;
            MaxItemSize2 = maxItemSize2;
        }

        /// <summary>
        /// Main is always capped at 1, whatever the constructor received, and unlisted types get 0.
        /// Example: the decompose list, built with (12, 1, 0, 0), allows 12 Decompose items and 0
        /// Assist items.
        /// </summary>
        public int GetMaxItem(E_MaterialListType listType)
        {
            switch (listType)
            {
                case E_MaterialListType.Main:
                    return 1;
                case E_MaterialListType.Sub:
                case E_MaterialListType.Decompose:
                    return MaxItem;
                case E_MaterialListType.Assist:
                    return MaxItem2;
            }

            return 0;
        }

        public int GetMaxItemSize(E_MaterialListType listType)
        {
            switch (listType)
            {
                case E_MaterialListType.Main:
                    return 1;
                case E_MaterialListType.Sub:
                case E_MaterialListType.Decompose:
                    return MaxItemSize;
                case E_MaterialListType.Assist:
                    return MaxItemSize2;
            }

            return 0;
        }

        /// <summary>
        /// Converts each basis item to its item ID, then returns every inventory item that has one
        /// of those IDs, unsorted. No arguments or null gives an empty ID list and so an empty
        /// result; only a missing inventory manager yields null.
        /// </summary>
        protected List<DCharItem> _GetItemList(params E_BasisItem[] arrBasisItem) {
            if (NonCreateSingleton<InventoryManager>.Instance == null)
            {
                return null;
            }

            int iListCount = (arrBasisItem != null) ? arrBasisItem.Length : 0;
            List<int> itemIDList = new List<int>();
            for (int k = 0; k < iListCount; ++k)
            {
                itemIDList.Add(BasisType.GetItemID(arrBasisItem[k]));
            }

            return NonCreateSingleton<InventoryManager>.Instance.ItemList.FindAll((DCharItem a) =>
            {
                return itemIDList.Contains(a.item_id);
            });
        }

        /// <summary>
        /// The result is the text for localKey, a space, then the A478 text formatted with maxSize.
        /// </summary>
        protected string _GetDescription(E_LocalizeKey localKey, int maxSize)
        {
            string text = LocalUtil.ToText(E_LocalizeKey.A478, new object[] { maxSize });
            return LocalUtil.ToText(localKey) + " " + text;
        }
    }
}
