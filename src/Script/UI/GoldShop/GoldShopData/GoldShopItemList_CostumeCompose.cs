/*
 * Describes the normal costume compose page: one main and one sub list, each chosen with
 * E_SelectType.Change. Both candidate lists come from the costume base class, and the sub list
 * leaves out the chosen main costume. Other list types are hidden and get Click, null text and a
 * null list.
 */
using Script.Data.Enum;
using System.Collections.Generic;

namespace Script.UI.GoldShop.GoldShopData
{
    public class GoldShopItemList_CostumeCompose : BaseGoldShopItemList_CostumeCompose
    {
        /// <summary>
        /// Base arguments (1, 1, 0, 0) give one sub item of size 1 and no assist slots, so
        /// GetMaxItem(Assist) is 0.
        /// </summary>
        public GoldShopItemList_CostumeCompose() : base(1, 1, 0, 0)
        {
        
        }

        public override bool GetIsShowList(E_MaterialListType listType)
        {
            switch (listType)
            {
                case E_MaterialListType.Main:
                case E_MaterialListType.Sub:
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
            }

            return null;
        }
    }
}
