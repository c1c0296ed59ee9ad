/*
 * Supplies the upgrade screen with its material lists: the Main, Sub and Assist lists are shown
 * and any other list is hidden. GetItemList picks each list's source, and the Sub list depends on
 * the main item passed in, so it can only be built once a main item is chosen. GetSelectType and
 * GetDescription give the picking mode and the hint text for the same lists.
 */
using Script.Data.Enum;
using System.Collections.Generic;
using Script.GameSystem.Manager;

namespace Script.UI.GoldShop.GoldShopData
{
    /// <summary>
    /// Upgrade with other equipment: one main item, up to 5 material items picked by toggle,
    /// and luck stones counted out in the assist list.
    /// </summary>
    public class GoldShopItemList_Upgrade : BaseGoldShopItemList_Upgrade
    {
        /// <summary>
        /// Material items at most; kept equal to the count passed to the base constructor.
        /// </summary>
        public const int MAX_SUB_COUNT = 5;

        public GoldShopItemList_Upgrade() : base(MAX_SUB_COUNT, 1, 1, MAX_ASSIST_SIZE)
        {

        }

        public override bool GetIsShowList(E_MaterialListType listType)
        {
            switch (listType)
            {
                case E_MaterialListType.Main:
                case E_MaterialListType.Sub:
                case E_MaterialListType.Assist:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Only Main and Sub have their own mode; every other list, Assist included, is picked by
        /// Click.
        /// </summary>
        public override E_SelectType GetSelectType(E_MaterialListType listType)
        {
            switch (listType)
            {
                case E_MaterialListType.Main:
                    return E_SelectType.Change;
                case E_MaterialListType.Sub:
                    return E_SelectType.Toggle;
            }

            return E_SelectType.Click;
        }

        /// <summary>
        /// The Sub and Assist hints carry their limits (5 materials, MAX_ASSIST_SIZE stones)
        /// through _GetDescription; a list with no hint gets null.
        /// </summary>
        public override string GetDescription(E_MaterialListType listType)
        {
            switch (listType)
            {
                case E_MaterialListType.Main:
                    return LocalUtil.ToText(E_LocalizeKey.A454);
                case E_MaterialListType.Sub:
                    return _GetDescription(E_LocalizeKey.A473, MAX_SUB_COUNT);
                case E_MaterialListType.Assist:
                    return _GetDescription(E_LocalizeKey.A481, MAX_ASSIST_SIZE);
            }

            return null;
        }

        public override List<DCharItem> GetItemList(E_MaterialListType listType, DCharItem mainItemInfo)
        {
            switch (listType)
            {
                case E_MaterialListType.Main:
                    return _GetMainItemList();
                case E_MaterialListType.Sub:
                    return getMaterialItemList(mainItemInfo);
                case E_MaterialListType.Assist:
                    // Assist offers only upgrade luck stones.
                    return _GetItemList(E_BasisItem.UPGRADE_LUCKY_STONE);
            }

            return null;
        }

        /// <summary>
        /// Unequipped upgradable equipment other than the main item. Nothing is listed before a
        /// main item is chosen.
        /// </summary>
        private List<DCharItem> getMaterialItemList(DCharItem mainItemInfo)
        {
            // A missing inventory or main item gives null rather than an empty list.
            if (NonCreateSingleton<InventoryManager>.Instance == null || mainItemInfo == null)
            {
                return null;
            }

            List<DCharItem> list = NonCreateSingleton<InventoryManager>.Instance.ItemList.FindAll((DCharItem a) =>
            {
                // The mItem and item_type checks come before IsUpgradeType so that items without
                // data are skipped instead of throwing; comparing item_no keeps the main item from
                // being its own material.
                return a.item_no != mainItemInfo.item_no &&
                       !a.item_pos.IsCurEquipped &&
                       a.mItem != null && a.mItem.item_type != null && a.mItem.item_type.IsUpgradeType;
            });

            list.Sort(sort);
            return list;
        }
    }
}
