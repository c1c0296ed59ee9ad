/*
 * Base for pet item lists; _GetMainItemList offers pets that can grow or evolve from the
 * inventory's pet list, equipped ones first, and returns null when no inventory manager exists.
 */
using Script.Data.Enum;
using Script.GameSystem.Manager;
using System.Collections.Generic;

namespace Script.UI.GoldShop.GoldShopData
{
    public abstract class BaseGoldShopItemList_Pet : GoldShopItemList
    {
        public const int MAX_ASSIST_SIZE = 5;

        public BaseGoldShopItemList_Pet(int maxCount, int maxSize, int maxAssistCount, int maxAssistSize)
            : base(maxCount, maxSize, maxAssistCount, maxAssistSize)
        {

        }

        /// <summary>
        /// FindAll builds a new list, so sorting it leaves the inventory's own order unchanged.
        /// </summary>
        protected List<DCharItem> _GetMainItemList()
        {
            if (NonCreateSingleton<InventoryManager>.Instance == null)
            {
                return null;
            }

            List<DCharItem> list = NonCreateSingleton<InventoryManager>.Instance.PetItemList.FindAll((DCharItem a) =>
                {
                    return (a.IsPetGrowth || a.IsPetEvolution);
                });

            if (list != null)
            {
                list.Sort(sortByEquip);
            }

            return list;
        }
    }
}
