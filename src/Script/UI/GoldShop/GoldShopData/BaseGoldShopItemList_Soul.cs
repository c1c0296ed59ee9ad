/*
 * Base for lists whose main candidates are soul items: it filters the inventory's general item
 * list by IsSoul and sorts equipped items first, breaking ties by item ID. When no inventory
 * manager exists, the list is null.
 */
using System.Collections.Generic;
using Script.GameSystem.Manager;

namespace Script.UI.GoldShop.GoldShopData
{
    public abstract class BaseGoldShopItemList_Soul : GoldShopItemList
    {
        public BaseGoldShopItemList_Soul(int maxCount, int maxSize, int maxAssistCount, int maxAssistSize)
            : base(maxCount, maxSize, maxAssistCount, maxAssistSize)
        {

        }

        protected List<DCharItem> _GetMainItemList()
        {
            if (NonCreateSingleton<InventoryManager>.Instance == null)
            {
                return null;
            }

            List<DCharItem> list = NonCreateSingleton<InventoryManager>.Instance.ItemList.FindAll((DCharItem a) => 
                {
                    return a.IsSoul;
                });

            if (list != null)
            {
                list.Sort(sortByEquip);
            }

            return list;
        }
    }
}
