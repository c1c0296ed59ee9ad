/*
 * Runs the cash shop screen. init logs analytics, caches the windows, and wires the normal tab to
 * switch between the sell and beauty windows and then pick a detail tab. The detail tab loads the
 * matching shop items into whichever window is showing. Both CreateUI overloads open the UI and
 * select tabs through coroutines that wait a frame first. On destroy, any visible upgrade,
 * decompose, enchant, costume compose or pet growth shop UI refreshes its new-item state.
 */
namespace Script.UI.CashShop
{
    using Script.Data.Enum;
    using Script.Data.Item;
    using Script.Data.Manager;
    using Script.UI.Base;
    using Script.UI.Character;
    using Script.UI.CostumeCompose;
    using Script.UI.DecomposeShop;
    using Script.UI.EnchantShop;
    using Script.UI.PetGrowth;
    using Script.UI.UpgradeShop;
    using Script.UI.Common;
    using System.Collections;
    using System.Collections.Generic;
    using System;
    using UnityEngine;

    public class CashShopUIManager : UIManagerSingleton<CashShopUIManager>
    {
        private CashShopTitleWindow mCashShopTitleWindow;
        private CashShopTabWindow mCashShopTabWindow;
        private CashShopSellWindow mCashShopSellWindow;
        private BeautyWindow mBeautyWindow;
		private BeautyBuyWindow mBeautyBuyWindow;

		[HideInInspector]
		public CashShopBoxOpenWindow mCashShopBoxOpenWindow;

		protected override void init()
		{
			// Both analytics calls run on every init; the manager receives the first-time and
			// retention events.
			ADBrixManager.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.EnterFirstCashShop);
			ADBrixManager.Instance.retention(ADBrixManager.ADBrixRetention.EnterCashShop);

            mCashShopTitleWindow = GetWindow<CashShopTitleWindow>();
            mCashShopTabWindow  = GetWindow<CashShopTabWindow>();
            mCashShopSellWindow = GetWindow<CashShopSellWindow>();
            mBeautyWindow       = GetWindow<BeautyWindow>();
			mBeautyBuyWindow	= GetWindow<BeautyBuyWindow>();
            mCashShopBoxOpenWindow   = GetWindow<CashShopBoxOpenWindow>();

            // A normal tab change first updates windows, then schedules a detail tab one frame
            // later. Equipment picks a tab by player level: 20 or below gives Detail01, 21–30
            // gives Detail02, higher gives Detail03 (level 25 gives Detail02). Other shops use
            // Detail01.
            mCashShopTabWindow.NormalTabHelper.onChangedTab += delegate (E_ShopType shopType)
            {
                ShowWindow(shopType);

                if (shopType == E_ShopType.Equipment)
                {
                    var uLevel = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Level;
                    var tabNum = E_DetailShopType.Detail01;
                    if (uLevel <= 20)
                    {
                        tabNum = E_DetailShopType.Detail01;
                    }
                    else if (uLevel <= 30)
                    {
                        tabNum = E_DetailShopType.Detail02;
                    }
                    else
                    {
                        tabNum = E_DetailShopType.Detail03;
                    }

                    StartCoroutine(WaitChangeDetailTab(tabNum));                    
                }
                else
                {
                    StartCoroutine(WaitChangeDetailTab(E_DetailShopType.Detail01));
                }
                
            };

            mCashShopTabWindow.DetailTabHelper.onChangedTab += delegate (E_DetailShopType tabNumber)
            {
				var normalTab = mCashShopTabWindow.NormalTabHelper.SelectedTab;
				// The detail enum is narrowed to a byte because GetShopItemData is keyed by shop
				// type and tab number.
				var detailtab = (byte)tabNumber;

				if (mCashShopTabWindow.NormalTabHelper.SelectedTab != E_ShopType.Beauty)
				{
					List<int> itemIdList = new List<int>();

					// Gift ids are collected only for ITEM gifts, but every entry's bonus_item_id
					// is added. The ids are passed to ReadItemList before the sell window receives
					// the list.
					List<ShopItem> shopItemList = ItemDataManager.Instance.GetShopItemData(normalTab, detailtab);

					for (int i = 0; i < shopItemList.Count; i++)
					{
						if (shopItemList[i].gift_type == E_GiftType.ITEM)
							itemIdList.Add(shopItemList[i].gift);

						itemIdList.Add(shopItemList[i].bonus_item_id);
					}

					ItemDataManager.Instance.ReadItemList(itemIdList);

					mCashShopSellWindow.SetData(shopItemList);
				}
				else
				{
					List<int> itemIdList = new List<int>();
					List<ShopItem> shopItemList = ItemDataManager.Instance.GetShopItemData(normalTab, detailtab);

					// The beauty tab passes its shop items straight to the beauty window without
					// reading item ids first.
					mBeautyWindow.SetData(ItemDataManager.Instance.GetShopItemData(normalTab, detailtab));
				}
			};

            // While the character select UI exists, only the Diamond tab toggle stays visible.
            if (CharacterSelectUIManager.IsCreated)
            {
                foreach(E_ShopType type in Enum.GetValues(typeof(E_ShopType)))
                {
                    var toggle = mCashShopTabWindow.NormalTabHelper.GetToggle(type);
                    if (toggle != null)
                        toggle.SetActive(type == E_ShopType.Diamond);
                }
            }


            // The beauty window is not shown here; the normal tab handler shows it when the Beauty
            // tab is chosen.
            mCashShopSellWindow.type = CashShopSellWindow.E_UIType.CashShop;
            mCashShopTitleWindow.ShowWindow(true);
            mCashShopTabWindow.ShowWindow(true);
            mCashShopSellWindow.ShowWindow(true);
        }

        protected override void destroy() {

            if (UpgradeShopUIManager.IsVisible)
                UpgradeShopUIManager.Instance.UpdateNewItem();

            if (DecomposeShopUIManager.IsVisible)
                DecomposeShopUIManager.Instance.UpdateNewItem();

            if (EnchantShopUIManager.IsVisible)
                EnchantShopUIManager.Instance.UpdateNewItem();

            if (CostumeComposeShopUIManager.IsVisible)
                CostumeComposeShopUIManager.Instance.UpdateNewItem();
                    
            if (PetGrowthShopUIManager.IsVisible)
                PetGrowthShopUIManager.Instance.UpdateNewItem();
		}

        protected override void __setVisible(bool visible) { }

        /// <summary>
        /// 옷 > 무기 UI를 열 때 진입시 탭 보는법
        /// </summary>
        public static void CreateUI(E_ShopType normal, E_DetailShopType detail)
        {
			CreateUI((instance) =>
			{
				instance.SelectTab(normal, detail);
			});
		}

        /// <summary>
        /// A code of 0 opens nothing, and a code with no shop entry logs an error. Otherwise the
        /// entry's shop_num and shop_tab become the tabs to select.
        /// </summary>
        public static void CreateUI(int itemCode)
        {
            if (itemCode == 0)
                return;
            ShopItem mShopItem = ItemDataManager.Instance.GetShopItem(itemCode);
            if (mShopItem == null)
            {
                Constants.LogError("ShopItem is Null : itemID = ", itemCode);
                return;
            }

			CreateUI(instance =>
				instance.SelectTab(Constants.ToEnum<E_ShopType>(mShopItem.shop_num), Constants.ToEnum<E_DetailShopType>(mShopItem.shop_tab))
			);
			
        }

        public void SelectTab(E_ShopType normal, E_DetailShopType detail)
        {
			StartCoroutine(WaitChangeTab(normal, detail));
		}

		/// <summary>
		/// Waits one frame before selecting the normal tab, then starts the detail selection, which
		/// waits another frame.
		/// </summary>
		private IEnumerator WaitChangeTab(E_ShopType normal, E_DetailShopType detail)
		{
			yield return null;
			mCashShopTabWindow.NormalTabHelper.SelectTab(normal);
			StartCoroutine(WaitChangeDetailTab(detail));
		}

		private IEnumerator WaitChangeDetailTab(E_DetailShopType detail)
		{
			yield return null;
			// Selects the toggle only when the detail tabs are active and it is not already on.
			// Otherwise the handler is called directly, so the item list still loads when the tabs
			// are hidden or the tab is already selected.
			if(mCashShopTabWindow.DetailTabHelper.IsActive && !mCashShopTabWindow.DetailTabHelper.GetToggle(detail).value)
			{
				mCashShopTabWindow.DetailTabHelper.SelectTab(detail);
			}
			else
			{
				mCashShopTabWindow.DetailTabHelper.onChangedTab(detail);
			}
		}

		/// <summary>
		/// 뷰티탭인지 검사하는 함수
		/// </summary>
		private void ShowWindow(E_ShopType shopType)
		{
			// Exactly one of the sell and beauty windows is shown for any shop type.
			mCashShopSellWindow.ShowWindow(shopType != E_ShopType.Beauty);
			mBeautyWindow.ShowWindow(shopType == E_ShopType.Beauty);

			// Whether a shop type has detail tabs comes from item data; the sell window's anchors
			// are resized to match.
			var boolean = UseDetailTab(shopType);

			mCashShopTabWindow.DetailTabHelper.SetActive(boolean);
			mCashShopSellWindow.ChangeAnchorSize(boolean);

			RefreshUI();
		}

		/// <summary>
		/// Looks up, per shop type, whether detail tabs are used.
		/// </summary>
		private bool UseDetailTab(E_ShopType shopType)
		{
			return ItemDataManager.Instance.isShopDetailTab(shopType);
		}
    }
}
