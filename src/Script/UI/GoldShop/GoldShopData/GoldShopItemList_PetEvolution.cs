/*
 * Describes the pet evolution page. The Main list offers pets that can grow or evolve, and the Sub
 * list offers the pet upgrade stone that matches the chosen pet's grade group. The main pet is
 * chosen by replacing the current one, while the stone uses E_SelectType.AutoToggle. The Sub
 * description appends the MAX_SUB_SIZE limit to its text.
 */
using Script.Data.Enum;
using System.Collections.Generic;
using Script.GameSystem.Manager;

namespace Script.UI.GoldShop.GoldShopData
{
    public class GoldShopItemList_PetEvolution : BaseGoldShopItemList_Pet
    {
        public const int MAX_SUB_SIZE = 1;

        /// <summary>
        /// Base arguments (1, 1, 0, 0) give one sub item of size 1, matching MAX_SUB_SIZE, and no
        /// assist list.
        /// </summary>
        public GoldShopItemList_PetEvolution() : base(1, 1, 0, 0)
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
                    return LocalUtil.ToText(E_LocalizeKey.A668);
                case E_MaterialListType.Sub:
                    // Produces the A473 text followed by the A478 text formatted with 1.
                    return _GetDescription(E_LocalizeKey.A473, MAX_SUB_SIZE);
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
                    return getPetUpgradeStoneItemList(mainItemInfo);
            }

            return null;
        }

        /// <summary>
        /// Needs a chosen main pet; with none, no stone list is offered. The pet's item_grade is
        /// mapped to a grade group, and only the D, C, B and A groups have a stone, so any other
        /// group returns null. Example: a pet whose grade maps to B_GROUP gets every inventory item
        /// with the PET_UPGRADE_STONE_B item ID, unsorted.
        /// </summary>
        private List<DCharItem> getPetUpgradeStoneItemList(DCharItem mainItemInfo)
        {
            if (NonCreateSingleton<InventoryManager>.Instance == null)
            {
                return null;
            }

            if (mainItemInfo == null)
            {
                return null;
            }

            E_ItemGradeGroup grade = ItemGradeUtil.GetGradeGroup(mainItemInfo.mItem.item_grade);
            switch (grade)
            {
                case E_ItemGradeGroup.D_GROUP:
                    return _GetItemList(E_BasisItem.PET_UPGRADE_STONE_D);
                case E_ItemGradeGroup.C_GROUP:
                    return _GetItemList(E_BasisItem.PET_UPGRADE_STONE_C);
                case E_ItemGradeGroup.B_GROUP:
                    return _GetItemList(E_BasisItem.PET_UPGRADE_STONE_B);
                case E_ItemGradeGroup.A_GROUP:
                    return _GetItemList(E_BasisItem.PET_UPGRADE_STONE_A);
            }

            return null;
        }
    }
}
