/*
 * Opens a tooltip for the item behind a UIItem on click or hold, and closes it when a hold is
 * released. The tooltip is created asynchronously and reported through onCreate, so a release that
 * arrives before creation finishes is kept in isDestroyUI and applied when the instance arrives.
 */
namespace Script.UI.ToolTip
{
    using Script.Data.Item;
    using Script.UI.Common;
    using System;
    using UnityEngine;

    public class ShowToolTip : UIDelayPress
    {
        protected override void onClick()
        {
            if (!base.enabled)
            {
                return;
            }
            // Tries the char item first, then the gift, then the shop item. A gift or shop item
            // opens a tooltip only when gift_type is 1; otherwise nothing happens.
            DCharItemBase charItem = this.UIItem.CharItem;
            DGiftObject giftObject = this.UIItem.GiftObject;
            ShopItem shopItem = this.UIItem.ShopItem;
            if (charItem != null)
            {
                SoundManager.Instance.PlayEffect(Script.Data.Enum.E_SoundPath.BtnMenu01, 0f);
                ToolTipUIManager.CreateUI(charItem, E_ToolTipType.UnSealedItemInfo, new Action<ToolTipUIManager>(this.onCreate));
            }
            else if (giftObject != null && giftObject.gift_type == 1)
            {
                SoundManager.Instance.PlayEffect(Script.Data.Enum.E_SoundPath.BtnMenu01, 0f);
                ToolTipUIManager.CreateUI(giftObject, E_ToolTipType.Auto, new Action<ToolTipUIManager>(this.onCreate));
            }
            else if (shopItem != null && shopItem.GiftObject.gift_type == 1)
            {
                SoundManager.Instance.PlayEffect(Script.Data.Enum.E_SoundPath.BtnMenu01, 0f);
                ToolTipUIManager.CreateUI(shopItem.GiftObject, E_ToolTipType.Auto, new Action<ToolTipUIManager>(this.onCreate));
            }
        }

        /// <summary>
        /// A press clears the pending-close flag before opening; a release sets it and closes any
        /// instance that already exists.
        /// </summary>
        protected override void onDelayPress(bool isPress)
        {
            if (isPress)
            {
                this.isDestroyUI = false;
                this.onClick();
            }
            else
            {
                this.isDestroyUI = true;
                this.destroyUI();
            }
        }

        private void onCreate(ToolTipUIManager instance)
        {
            // If the release came first, the tooltip is destroyed as soon as it exists.
            this.instance = instance;
            if (this.isDestroyUI)
            {
                this.destroyUI();
            }
        }

        private void destroyUI()
        {
            if (this.instance == null)
            {
                return;
            }
            // Clears the pending flag so a later onCreate does not close the next tooltip.
            this.isDestroyUI = false;
            this.instance.DestroyUI();
        }

        public UIItem UIItem;

        private ToolTipUIManager instance;

        private bool isDestroyUI;
    }
}
