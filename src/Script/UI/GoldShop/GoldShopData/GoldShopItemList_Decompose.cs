/*
 * Describes the decompose page, which has a single Decompose list where items are picked by
 * toggling, up to 12 of them. The list offers every decomposable item in the inventory, sorted by
 * item_id alone, so equipped items get no priority. Every other list type is hidden, gets Click,
 * and returns null for both text and items.
 */
using Script.Data.Enum;
using Script.GameSystem.Manager;
using System.Collections.Generic;

namespace Script.UI.GoldShop.GoldShopData
{
    public class GoldShopItemList_Decompose : GoldShopItemList
    {
        /// <summary>
        /// Matches the first constructor argument, which GetMaxItem returns for Decompose.
        /// </summary>
        public const int MAX_DECOMPOSE = 12;

        public GoldShopItemList_Decompose() : base(12, 1, 0, 0)
        {

        }

        public override bool GetIsShowList(E_MaterialListType listType)
        {
            if (listType == E_MaterialListType.Decompose)
            {
                return true;
            }

            return false;
        }

        public override E_SelectType GetSelectType(E_MaterialListType listType)
        {
            if (listType == E_MaterialListType.Decompose)
            {
                return E_SelectType.Toggle;
            }

            return E_SelectType.Click;
        }

        public override string GetDescription(E_MaterialListType listType)
        {
            if (listType == E_MaterialListType.Decompose)
            {
                return LocalUtil.ToText(E_LocalizeKey.A464);
            }

            return null;
        }

        public override List<DCharItem> GetItemList(E_MaterialListType listType, DCharItem mainItemInfo)
        {
            if (listType == E_MaterialListType.Decompose)
            {
                return getMainItemList();
            }

            return null;
        }

        private List<DCharItem> getMainItemList()
        {
            if (NonCreateSingleton<InventoryManager>.Instance == null)
            {
                return null;
            }

            List<DCharItem> list = NonCreateSingleton<InventoryManager>.Instance.ItemList.FindAll((DCharItem a) =>
            {
                return a.IsDecomposable;
            });

            if (list != null)
            {
                // Uses the plain item_id comparer rather than sortByEquip.
                list.Sort(sort);
            }

            return list;
        }
    }
}
