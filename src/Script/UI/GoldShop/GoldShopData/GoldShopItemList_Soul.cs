/*
 * Sets up the soul enchant lists: only Main and Sub are shown. The main item is picked by change
 * and the soul by AutoToggle. Which soul fills Sub follows from the main item's grade group, so
 * choosing the main item decides the Sub list. Assist and any other list type get null text and
 * null items.
 */
using Script.Data.Enum;
using System.Collections.Generic;
using Script.GameSystem.Manager;

namespace Script.UI.GoldShop.GoldShopData
{
    /// <summary>
    /// Soul enchant: a main soul-type item and the soul of its grade group, chosen by itself.
    /// </summary>
    public class GoldShopItemList_Soul : BaseGoldShopItemList_Soul
    {
        /// <summary>
        /// One main slot and one soul of size 1. The zeros sit where the other lists pass 1 and
        /// MAX_ASSIST_SIZE for luck stones, which fits Assist being hidden here.
        /// </summary>
        public GoldShopItemList_Soul() : base(1, 1, 0, 0)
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
                    return E_SelectType.AutoToggle;
            }

            return E_SelectType.Click;
        }

        public override string GetDescription(E_MaterialListType listType)
        {
            switch (listType)
            {
                case E_MaterialListType.Main:
                    return LocalUtil.ToText(E_LocalizeKey.A283);
                case E_MaterialListType.Sub:
                    return LocalUtil.ToText(E_LocalizeKey.A500);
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
                    return getSoulItemList(mainItemInfo);
            }

            return null;
        }

        /// <summary>
        /// The soul matching the main item's grade group, B to S; null without a main item or for
        /// other grades.
        /// </summary>
        private List<DCharItem> getSoulItemList(DCharItem mainItemInfo)
        {
            if (NonCreateSingleton<InventoryManager>.Instance == null || mainItemInfo == null)
            {
                return null;
            }

            // Example: a main item in A_GROUP gets a list holding SOUL_A only, so neither a B nor
            // an S soul can be offered for it.
            switch (ItemGradeUtil.GetGradeGroup(mainItemInfo.mItem.item_grade))
            {
                case E_ItemGradeGroup.B_GROUP:
                    return _GetItemList(E_BasisItem.SOUL_B);
                case E_ItemGradeGroup.A_GROUP:
                    return _GetItemList(E_BasisItem.SOUL_A);
                case E_ItemGradeGroup.S_GROUP:
                    return _GetItemList(E_BasisItem.SOUL_S);
            }

            return null;
        }
    }
}
