using Script.UI.Base;
using Script.UI.ContentsShop;
using Script.UI.ContentsShop.Data;
using UnityEngine;

namespace Script.UI.Event
{
    /// <summary>
    /// A workshop NPC: reaching it opens the contents shop on its tab. A caller sending the player
    /// to the NPC sets the tab and the item to open with; opening puts the NPC's own tab back
    /// (GetPreShopType).
    /// </summary>
    public class ContentsShopEvent : UIShowEventBase
    {
        /// <summary>The shop type of an NPC that no tab is set on yet.</summary>
        public static class CONTENTS_SHOP
        {
            public const E_ContentsShopTab NONE = (E_ContentsShopTab)(-1);
        }

        [SerializeField]
        private E_ContentsShopTab shopType = CONTENTS_SHOP.NONE;

        private E_ContentsShopTab preShopType;
        private DCharItem itemInfo;

        public E_ContentsShopTab GetShopType
        {
            get { return shopType; }
        }

        /// <summary>
        /// The tab before the last SetShopType.
        /// </summary>
        public E_ContentsShopTab GetPreShopType
        {
            get { return preShopType; }
        }

        protected override void Awake()
        {
            preShopType = shopType;
            onTouched = openShop;
        }

        protected override void Update()
        {
            // The NPC can open the shop again once the shop is closed.
            if (eventStart && UIManagerSingleton<ContentsShopUIManager>.IsCreated == false)
                eventStart = false;
            base.Update();
        }

        public void SetShopType(E_ContentsShopTab shopType)
        {
            preShopType = this.shopType;
            this.shopType = shopType;
        }

        public void SetItemInfo(DCharItem itemInfo)
        {
            this.itemInfo = itemInfo;
        }

        private void openShop()
        {
            if (eventStart)
                return;
            eventStart = true;

            ContentsShopUIManager.CreateUI(shopType, itemInfo);
            // The NPC keeps its own tab: the next caller finds it as it was.
            itemInfo = null;
            shopType = preShopType;
        }
    }
}
