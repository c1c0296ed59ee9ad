/*
 * Feeds the shop items of the current shop mode into a recycled scroll list. The wrap content
 * calls onInitializeItem for each row it reuses, and that row's slots are filled from the list
 * stored for shopMode. Buy clicks from slots are forwarded to onBuyShopItem. SetShopDataList
 * changes the mode and asks the wrap content to re-sort. Find wires the components and Start hooks
 * the callbacks, so the fields must be filled before Start runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using Script.Data.Item;
using Script.Data.Manager;
using Script.Data.Enum;

namespace Script.UI.Common
{
    [RequireComponent(typeof(UIWrapContentAdvanced))]
	public class ShopItemWrapContent : FindComponent 
	{
		[SerializeField] private UIWrapContentAdvanced      mWrapContent;
        [SerializeField] private UIShopItemSlotList         shopItemSlotList;

        /// <summary>
        /// Item lists keyed by shop mode; a mode with no entry fills every slot with null.
        /// </summary>
        private Dictionary<E_ShopMode, List<ShopItem>>      shopItemDic = new Dictionary<E_ShopMode, List<ShopItem>>();
        private E_ShopMode                                  shopMode;

        public Action<ShopItem> onBuyShopItem;

		void Start()
		{
	        mWrapContent.cullContent			= false;
	        mWrapContent.onInitializeItem		= onInitializeItem;
            shopItemSlotList.onClickedBuyShopItem = onClickedBuyShopItem;
		}

        private void onClickedBuyShopItem(ShopItem shopItem)
        {
            if (onBuyShopItem != null)
                onBuyShopItem(shopItem);
        }

		/// <summary>
		/// Each row holds several slots, and realIndex is treated as starting at 1, so a row starts
		/// at item (realIndex - 1) times the slot count. With 4 slots per row, realIndex 3 fills
		/// items 8 to 11, and slots past the end of the list get null.
		/// </summary>
		private void onInitializeItem(Transform tf, int wrapIndex, int realIndex)
        {
            List<UIShopItemSlot> shopItemSlotList = this.shopItemSlotList.GetSlotList(tf);
            if (shopItemSlotList == null)
                return;

            int index = (realIndex - 1) * shopItemSlotList.Count;
            foreach (var slot in shopItemSlotList)
            {
                if (shopItemDic.ContainsKey(shopMode))
                {
                    int itemCount = shopItemDic[shopMode].Count;
                    if (index < itemCount)
                    {
                        slot.SetData(shopItemDic[shopMode][index]);
                    }
                    else
                    {
                        slot.SetData(null);
                    }
                }
                else
                {
                    slot.SetData(null);
                }

                ++index;
            }
		}

        /// <summary>
        /// Returns without changing the mode when ItemDataManager has no instance.
        /// </summary>
        public void SetShopDataList(E_ShopMode shopMode)
        {
            if (ItemDataManager.Instance == null)
                return;

            this.shopMode = shopMode;
            mWrapContent.SortBasedOnScrollMovement();
        }

		public override void Find()
		{
			mWrapContent			    = GetComponent<UIWrapContentAdvanced>();
            shopItemSlotList            = GetComponent<UIShopItemSlotList>();

            if (shopItemSlotList == null)
                shopItemSlotList = gameObject.AddComponent<UIShopItemSlotList>();

            shopItemSlotList.Find();
		}
	}
}
