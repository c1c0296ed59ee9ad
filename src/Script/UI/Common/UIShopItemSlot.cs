using System;
using Script.Data.Item;
using UnityEngine;

namespace Script.UI.Common
{
    /// <summary>
    /// One shop item in a row: its icon, name and price (in money for goods bought in the store); a
    /// click on it buys it.
    /// </summary>
    public class UIShopItemSlot : FindComponent
    {
        [SerializeField]
        private UIItem item;
        [SerializeField]
        private UILabel labelName;
        [SerializeField]
        private UILabel labelCost;
        [SerializeField]
        private UISprite spriteCoin;

        public ShopItem ShopItem { get; private set; }

        public Action<ShopItem> onClickedBuy { get; set; }

        /// <summary>
        /// Null hides the slot.
        /// </summary>
        public void SetData(ShopItem shopItem)
        {
            ShopItem = shopItem;
            gameObject.SetActive(shopItem != null);
            if (shopItem == null)
                return;

            if (item != null)
                item.SetData(shopItem);
            if (labelName != null)
                labelName.text = shopItem.Name;
            if (labelCost != null)
                labelCost.text = shopItem.usd > 0 ? "USD $" + shopItem.usd : shopItem.cost.ToString();
            if (spriteCoin != null)
                spriteCoin.spriteName = shopItem.cost_type.GetSpriteName();
        }

        private void OnClick()
        {
            if (ShopItem != null && onClickedBuy != null)
                onClickedBuy(ShopItem);
        }

        public override void Find()
        {
            item = GetComponentInChildren<UIItem>(true);
            FindComponentUtil.FindField<UILabel>(this);
            FindComponentUtil.FindField<UISprite>(this);
        }
    }
}
