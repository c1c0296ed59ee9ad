/*
 * Base for upgrade lists; _GetMainItemList returns items that are upgradable now or flagged
 * IsUpgradeNext from the general item list, sorted equipped first and then by item_id. Callers get
 * null when no inventory manager exists; otherwise they get a fresh list, which may be empty.
 */
using System.Collections.Generic;
using Script.GameSystem.Manager;

namespace Script.UI.GoldShop.GoldShopData
{
    public abstract class BaseGoldShopItemList_Upgrade : GoldShopItemList
    {
        public const int MAX_ASSIST_SIZE = 5;

        public BaseGoldShopItemList_Upgrade(int maxCount, int maxSize, int maxAssistCount, int maxAssistSize)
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
                    return a.IsUpgradable || a.IsUpgradeNext;
                });

            if (list != null)
            {
                list.Sort(sortByEquip);
            }

            return list;
        }
    }
}
