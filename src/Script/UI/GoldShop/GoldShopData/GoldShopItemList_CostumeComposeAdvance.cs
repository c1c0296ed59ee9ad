/*
 * Describes the advanced costume compose page, which adds an Assist list to the normal page's Main
 * and Sub lists. All three lists show and use E_SelectType.Change. The assist candidates are the
 * inventory's shape-fix and option-fix scrolls, the two items CostumeWindow checks when coloring
 * its paper-type labels. Other list types are hidden and return null text and lists.
 */
using Script.Data.Enum;
using System.Collections.Generic;

namespace Script.UI.GoldShop.GoldShopData
{
    public class GoldShopItemList_CostumeComposeAdvance : BaseGoldShopItemList_CostumeCompose
    {
        /// <summary>
        /// Base arguments (1, 1, 2, 1) give one sub item; GetMaxItem(Assist) returns 2 and
        /// GetMaxItemSize(Assist) returns 1.
        /// </summary>
        public GoldShopItemList_CostumeComposeAdvance() : base(1, 1, 2, 1)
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

        public override E_SelectType GetSelectType(E_MaterialListType listType)
        {
            switch (listType)
            {
                case E_MaterialListType.Main:
                    return E_SelectType.Change;
                case E_MaterialListType.Sub:
                    return E_SelectType.Change;
                case E_MaterialListType.Assist:
                    return E_SelectType.Change;
            }

            return E_SelectType.Click;
        }

        public override string GetDescription(E_MaterialListType listType)
        {
            switch (listType)
            {
                case E_MaterialListType.Main:
                    return LocalUtil.ToText(E_LocalizeKey.A467);
                case E_MaterialListType.Sub:
                    return LocalUtil.ToText(E_LocalizeKey.A468);
                case E_MaterialListType.Assist:
                    return LocalUtil.ToText(E_LocalizeKey.A469);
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
                    return _GetComposeSubItemList(mainItemInfo);
                case E_MaterialListType.Assist:
                    // Unlike the costume lists, this list is not sorted and does not depend on
                    // mainItemInfo; it is null only when no inventory manager exists.
                    return _GetItemList(E_BasisItem.COSTUME_SHAPE_FIX_SCROLL, E_BasisItem.COSTUME_OPTION_FIX_SCROLL);
            }

            return null;
        }
    }
}
