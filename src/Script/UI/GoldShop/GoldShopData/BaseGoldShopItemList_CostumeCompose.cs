/*
 * Supplies the costume lists shared by the normal and advanced compose pages: candidate main
 * costumes and candidate sub costumes. Both filter the inventory's costume list for items flagged
 * for composition and sort them with sortByEquip, so equipped costumes come first.
 */
using System.Collections.Generic;
using Script.GameSystem.Manager;
using Script.Data.Enum;

namespace Script.UI.GoldShop.GoldShopData
{
    public abstract class BaseGoldShopItemList_CostumeCompose : GoldShopItemList
    {
        public BaseGoldShopItemList_CostumeCompose(int maxCount, int maxSize, int maxAssistCount, int maxAssistSize) 
            : base(maxCount, maxSize, maxAssistCount, maxAssistSize)
        {

        }

        protected List<DCharItem> _GetMainItemList()
        {
            if (NonCreateSingleton<InventoryManager>.Instance == null)
            {
                return null;
            }

            List<DCharItem> list = NonCreateSingleton<InventoryManager>.Instance.CostumeItemList.FindAll((DCharItem a) =>
                {
                    return a.IsCostumeCompose;
                });

            if (list != null)
            {
                list.Sort(sortByEquip);
            }

            return list;
        }

        /// <summary>
        /// excludeItemInfo removes the chosen main costume by item_no so it cannot also be picked
        /// as its own material; null excludes nothing. Returns null when no inventory manager
        /// exists.
        /// </summary>
        protected List<DCharItem> _GetComposeSubItemList(DCharItem excludeItemInfo)
        {
            if (NonCreateSingleton<InventoryManager>.Instance == null)
            {
                return null;
            }

            List<DCharItem> list = NonCreateSingleton<InventoryManager>.Instance.CostumeItemList.FindAll((DCharItem a) =>
                {
                    return ((excludeItemInfo == null || a.item_no != excludeItemInfo.item_no) && a.IsCostumeCompose);
                });

            if (list != null)
            {
                list.Sort(sortByEquip);
            }

            return list;
        }
    }
}
