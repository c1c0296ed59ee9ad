/*
 * Configures grade-up so the material window shows Main alone, picked by change. Every other list
 * type is hidden, gets Click, and yields no text or items.
 */
using Script.Data.Enum;
using System.Collections.Generic;

namespace Script.UI.GoldShop.GoldShopData
{
    /// <summary>
    /// Grade-up of an item at upgrade 10: only the main item is chosen, the cost is gold.
    /// </summary>
    public class GoldShopItemList_UpgradeNext : BaseGoldShopItemList_Upgrade
    {
        /// <summary>
        /// All zeros: grade-up sets up no sub or assist materials.
        /// </summary>
        public GoldShopItemList_UpgradeNext() : base(0, 0, 0, 0)
        {

        }

        public override bool GetIsShowList(E_MaterialListType listType)
        {
            // Only Main returns true, which matches the zero sizes given to the base.
            return listType == E_MaterialListType.Main;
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
            if (listType == E_MaterialListType.Main)
            {
                return LocalUtil.ToText(E_LocalizeKey.A474);
            }

            return null;
        }

        public override List<DCharItem> GetItemList(E_MaterialListType listType, DCharItem mainItemInfo)
        {
            if (listType == E_MaterialListType.Main)
            {
                return _GetMainItemList();
            }

            return null;
        }
    }
}
