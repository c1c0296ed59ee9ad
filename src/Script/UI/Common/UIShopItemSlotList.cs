using System;
using System.Collections.Generic;
using Script.Data.Item;
using UnityEngine;

namespace Script.UI.Common
{
    /// <summary>
    /// The shop item slots of a wrap content's rows; a slot's buy click is passed on with its item.
    /// </summary>
    public class UIShopItemSlotList : FindComponent
    {
        private readonly Dictionary<Transform, List<UIShopItemSlot>> slotDic = new Dictionary<Transform, List<UIShopItemSlot>>();

        public Action<ShopItem> onClickedBuyShopItem { get; set; }

        /// <summary>
        /// The slots of a row, read once; null when the row has none.
        /// </summary>
        public List<UIShopItemSlot> GetSlotList(Transform row)
        {
            List<UIShopItemSlot> slotList;
            if (slotDic.TryGetValue(row, out slotList))
                return slotList;

            slotList = new List<UIShopItemSlot>(row.GetComponentsInChildren<UIShopItemSlot>(true));
            if (slotList.Count == 0)
                return null;

            for (int i = 0; i < slotList.Count; i++)
                slotList[i].onClickedBuy = onClickedBuy;
            slotDic.Add(row, slotList);
            return slotList;
        }

        private void onClickedBuy(ShopItem shopItem)
        {
            if (onClickedBuyShopItem != null)
                onClickedBuyShopItem(shopItem);
        }

        /// <summary>
        /// Forgets the rows read so far; they are read again on their next use.
        /// </summary>
        public override void Find()
        {
            slotDic.Clear();
        }
    }
}
