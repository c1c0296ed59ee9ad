/*
 * Describes the option page: the Main list offers soul items through BaseGoldShopItemList_Soul,
 * the Sub list comes from getCapsuleItemList, and both use E_SelectType.Change. Only Main and Sub
 * show; other types get Click, null text and a null list.
 */
using Script.Data.Enum;
using System.Collections.Generic;
using Script.GameSystem.Manager;

namespace Script.UI.GoldShop.GoldShopData
{
    public class GoldShopItemList_Option : BaseGoldShopItemList_Soul
    {
        /// <summary>
        /// Base arguments (3, 1, 0, 0) make GetMaxItem(Sub) return 3 and GetMaxItemSize(Sub) return
        /// 1, with no assist slots.
        /// </summary>
        public GoldShopItemList_Option() : base(3, 1, 0, 0)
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
                    return LocalUtil.ToText(E_LocalizeKey.A637);
                case E_MaterialListType.Sub:
                    return LocalUtil.ToText(E_LocalizeKey.A638);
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
                    return getCapsuleItemList();
            }

            return null;
        }

        private List<DCharItem> getCapsuleItemList()
        {
            if (NonCreateSingleton<InventoryManager>.Instance == null)
            {
                return null;
            }

            return null;
        }
    }
}
