/*
 * Gives the material window its setup for upgrading with experience stones: whether each list
 * shows, how it is picked, its hint and its items. The main item is picked by change, and
 * experience stones and luck stones fall to the Click default. Experience stones are offered only
 * once a main item is passed in.
 */
using Script.Data.Enum;
using System.Collections.Generic;

namespace Script.UI.GoldShop.GoldShopData
{
    /// <summary>
    /// Upgrade with experience stones: one main item, a count of stones (20 fill an item from
    /// nothing) and luck stones.
    /// </summary>
    public class GoldShopItemList_UpgradeByStone : BaseGoldShopItemList_Upgrade
    {
        /// <summary>
        /// Stones at most in one upgrade.
        /// </summary>
        public const int MAX_SUB_SIZE = 20;

        /// <summary>
        /// One main item, the 20-stone limit in the size place, then 1 and MAX_ASSIST_SIZE for luck
        /// stones, the same tail that both pet lists pass.
        /// </summary>
        public GoldShopItemList_UpgradeByStone() : base(1, MAX_SUB_SIZE, 1, MAX_ASSIST_SIZE)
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
            if (listType == E_MaterialListType.Main)
            {
                return E_SelectType.Change;
            }

            return E_SelectType.Click;
        }

        public override string GetDescription(E_MaterialListType listType)
        {
            switch (listType)
            {
                case E_MaterialListType.Main:
                    return LocalUtil.ToText(E_LocalizeKey.A455);
                case E_MaterialListType.Sub:
                    // The hint reads the same constant, so changing MAX_SUB_SIZE moves the limit
                    // and its text together.
                    return _GetDescription(E_LocalizeKey.A473, MAX_SUB_SIZE);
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
                    // With no main item, no stones are offered and null is returned.
                    return mainItemInfo == null ? null : _GetItemList(E_BasisItem.UPGRADE_EXP_STONE);
                case E_MaterialListType.Assist:
                    return _GetItemList(E_BasisItem.UPGRADE_LUCKY_STONE);
            }

            return null;
        }
    }
}
