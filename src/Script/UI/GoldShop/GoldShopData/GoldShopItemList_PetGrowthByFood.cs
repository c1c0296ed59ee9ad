/*
 * Describes, list by list, what pet growth with food shows in the material window. The main pet is
 * picked by change, while both foods and luck stones fall to the Click default. Foods are offered
 * only once a main pet is passed in; luck stones are offered either way.
 */
using Script.Data.Enum;
using System.Collections.Generic;

namespace Script.UI.GoldShop.GoldShopData
{
    /// <summary>
    /// Pet growth with food: one main pet, a count of each of the three foods, and luck stones.
    /// </summary>
    public class GoldShopItemList_PetGrowthByFood : BaseGoldShopItemList_Pet
    {
        /// <summary>
        /// Kinds of food, and the portions of one kind at most.
        /// </summary>
        public const int MAX_SUB_COUNT = 3;
        /// <summary>
        /// Both limits go to the base: the count of kinds first, then the portions.
        /// </summary>
        public const int MAX_SUB_SIZE = 99;

        public GoldShopItemList_PetGrowthByFood() : base(MAX_SUB_COUNT, MAX_SUB_SIZE, 1, MAX_ASSIST_SIZE)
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
                    return LocalUtil.ToText(E_LocalizeKey.A511);
                case E_MaterialListType.Sub:
                    // Unlike growth with other pets, the hint names the per-kind limit of 99, not
                    // the count of kinds.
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
                    // All three food sizes come in one list. With no main pet the result is null,
                    // the same as for an unknown list type.
                    return mainItemInfo == null ? null : _GetItemList(E_BasisItem.PET_FOOD_S, E_BasisItem.PET_FOOD_M, E_BasisItem.PET_FOOD_L);
                case E_MaterialListType.Assist:
                    return _GetItemList(E_BasisItem.UPGRADE_LUCKY_STONE);
            }

            return null;
        }
    }
}
