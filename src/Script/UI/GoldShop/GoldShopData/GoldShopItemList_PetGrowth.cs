/*
 * Tells the shop's material window, list by list, what pet growth with other pets shows: whether
 * each list appears, how its slots are picked, its hint text and which items fill it. The main pet
 * is picked by change, fed pets are toggled on and off in Sub, and luck stones in Assist fall to
 * the Click default. Only the Sub list depends on the main pet passed in, so it has no items until
 * one is chosen. Any other list type is hidden, gets Click, and yields null for both text and
 * items.
 */
using Script.Data.Enum;
using System.Collections.Generic;
using Script.GameSystem.Manager;

namespace Script.UI.GoldShop.GoldShopData
{
    /// <summary>
    /// Pet growth with other pets: one main pet, up to 5 pets fed to it by toggle, and luck
    /// stones.
    /// </summary>
    public class GoldShopItemList_PetGrowth : BaseGoldShopItemList_Pet
    {
        /// <summary>
        /// Pets fed at most; kept equal to the count passed to the base constructor.
        /// </summary>
        public const int MAX_SUB_COUNT = 5;

        /// <summary>
        /// MAX_SUB_COUNT goes in the place where the food list passes its count of food kinds, and
        /// 1 goes where that list passes its 99 portions per kind.
        /// </summary>
        public GoldShopItemList_PetGrowth() : base(MAX_SUB_COUNT, 1, 1, MAX_ASSIST_SIZE)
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
                    return E_SelectType.Toggle;
            }

            return E_SelectType.Click;
        }

        public override string GetDescription(E_MaterialListType listType)
        {
            switch (listType)
            {
                case E_MaterialListType.Main:
                    return LocalUtil.ToText(E_LocalizeKey.A510);
                case E_MaterialListType.Sub:
                    // The hint is built from the same constant, so changing MAX_SUB_COUNT changes
                    // the limit and the text together.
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
                    return getMaterialPetList(mainItemInfo);
                case E_MaterialListType.Assist:
                    return _GetItemList(E_BasisItem.UPGRADE_LUCKY_STONE);
            }

            return null;
        }

        /// <summary>
        /// Unequipped pets other than the main one; nothing before a main pet is chosen.
        /// </summary>
        private List<DCharItem> getMaterialPetList(DCharItem mainItemInfo)
        {
            if (NonCreateSingleton<InventoryManager>.Instance == null || mainItemInfo == null)
            {
                return null;
            }

            List<DCharItem> list = NonCreateSingleton<InventoryManager>.Instance.PetItemList.FindAll((DCharItem a) =>
            {
                // Matching on item_no leaves out the main pet itself, and the IsCurEquipped test
                // leaves out any pet in use, so neither can be picked as food.
                return a.item_no != mainItemInfo.item_no && !a.item_pos.IsCurEquipped;
            });

            // FindAll returns a new list, so sorting it leaves the order of PetItemList as it was.
            list.Sort(sort);
            return list;
        }
    }
}
