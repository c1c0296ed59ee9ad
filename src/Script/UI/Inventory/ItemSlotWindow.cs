/*
 * Shows the player's items in a recycled grid of UIItemSlot cells, filtered by inventory mode
 * (bag, storage, costume, pet and so on) and by a category tab. UpdateWindow builds a filtered
 * copy of the manager's list per mode and tab on first use and caches it in itemDic, and
 * onInitializeItem maps each recycled cell to an entry of the current list. Bag-like modes show
 * owned slots plus a lock cell past them that starts an expansion, with a dia confirmation popup
 * whose countdown runs as a coroutine. Sell-select mode turns cells into checkboxes that collect
 * selectItemList, which a second press of the sell button hands to onSelledItemList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Script.UI.MessageBox;
using Script.UI.Base;
using Script.UI.Common;
using Script.Data;
using Script.Data.Enum;
using System.Collections;
using Script.Data.Item;
using Script.GameSystem.Manager;
using Script.UI.CashShop;

namespace Script.UI.Inventory
{
	public class ItemSlotWindow : WindowObject
	{
		enum E_SlotMode
		{
			All,
			Equip,
			Material,
			Consume
		}
		const int COLUMN_LIMIT = 4;
		/// <summary>
		/// Top anchor offsets for panelWrap chosen by setMaxIndex for bag, storage and other modes.
		/// </summary>
		readonly int panelRelativeBag = -70;
		readonly int panelRelativeStorage = -64;
		readonly int panelRelativeOther = -2;

		readonly Vector3 positionBag = new Vector3(56, 113.5f, 0);
		readonly Vector3 positionOther = new Vector3(56, 183.5f, 0);

		/// <summary>
		/// Cache of filtered lists keyed by inventory mode, then by tab; entries are added only in
		/// UpdateWindow and removed only by Reset, so changes in the manager's lists show up only
		/// after Reset.
		/// </summary>
		Dictionary<E_InvenMode, Dictionary<E_SlotMode, List<DCharItem>>> itemDic = new Dictionary<E_InvenMode, Dictionary<E_SlotMode, List<DCharItem>>>();

		UIToggleHelper all;
		UIToggleHelper equipment;
		UIToggleHelper material;
		UIToggleHelper consumable;
		UIButtonHelper btnAlign;
		UIButtonHelper btnSelectSell;
		UIButtonHelper btnSelectCancel;
		UIButtonHelper btnGoCostume;
		UIButtonHelper btnGoPet;
		UILabel labelSlotCount;
		UILabel labelInventory;
        UIWrapContentAdvancedTwo wrapContent;
		UISprite background;
		GameObject goToggle;

		UIPanel panelWrap;
		Transform tf_Wrap;

		E_InvenMode invenMode = E_InvenMode.Bag;
		E_SlotMode slotMode;
		/// <summary>
		/// Write-only; assigning the current value does nothing, so any other value triggers
		/// updateSlotMode, which reloads the list and leaves sell-select mode.
		/// </summary>
		E_SlotMode mSlotMode
		{
			set
			{
				if (slotMode == value) return;
				slotMode = value;
				updateSlotMode();
			}
		}
		Dictionary<Transform, UIItemSlot> slotDic;

		bool isSelectSell = false;
		List<DCharItem> selectItemList = new List<DCharItem>();

		/// <summary>
		/// Null when the current mode and tab have not been cached yet, or when the manager
		/// returned no list for them.
		/// </summary>
		List<DCharItem> itemInfoList
		{
			get
			{
				if (!itemDic.ContainsKey(invenMode) || !itemDic[invenMode].ContainsKey(slotMode))
					return null;

				return itemDic[invenMode][slotMode];
			}
		}

		public Action<List<DCharItem>> onSelledItemList { get; set; }
		public Action<DCharItem> onClickedItem { get; set; }

		#region 인벤토리 정보
		bool isShowBagSlot
		{
			// True for the enum's zero value and for Storage; these modes size the grid by owned
			// slots and draw the lock cell.
			get { return invenMode == 0 || invenMode == E_InvenMode.Storage; }
		}

		int inventorySlotCount
		{
			get
			{
				if (NonCreateSingleton<InventoryManager>.Instance == null)
					return 0;
				return NonCreateSingleton<InventoryManager>.Instance.InventoryCount;
			}
		}
		int inventoryCount
		{
			get
			{
				return itemInfoList != null ? itemInfoList.Count : 0;
			}
		}

		int showSlotCount
		{
			get
			{
				if (isShowBagSlot)
					return inventorySlotCount;

				// Other modes pad to a full row of COLUMN_LIMIT; with a default of 20 and 22
				// items, base 22 gives (22/4+1)*4 = 24, and exactly 20 items also gives 24, so an
				// exact multiple still gains one empty row.
				int DefaultSlotCount = (int)BasisType.INVEN_DEFAULT_SLOT.GetInt();
				int base_count = inventoryCount <= DefaultSlotCount ? DefaultSlotCount : inventoryCount;

				return ((base_count / COLUMN_LIMIT) + 1) * COLUMN_LIMIT;
			}
		}

		float inventoryRemainTime
		{
			get
			{
                if (NonCreateSingleton<InventoryManager>.Instance == null)
                    return float.MaxValue;

				return NonCreateSingleton<InventoryManager>.Instance.InventoryRemainTime;
			}
		}
		int costExpandInventory
		{
			get
			{
				int buyCount = (int)BasisType.INVEN_EXPAND_DIA.GetInt();
				float inCountTime = (int)BasisType.INVEN_EXPAND_MILLISEC.GetInt() * 0.001f;
				// Charges buyCount for every started interval of remaining time; for example, 150
				// s left with a 60000 ms interval gives CeilToInt(2.5) = 3 times buyCount.
				return buyCount * Mathf.CeilToInt(inventoryRemainTime / inCountTime);
			}
		}
		#endregion

		public bool IsSelectSell
		{
			get { return isSelectSell; }
			// The equality guard lets a repeated assignment skip setSelectMode, so the selection
			// is not cleared a second time.
			private set
			{
				if (isSelectSell == value) return;
				isSelectSell = value;
				setSelectMode(isSelectSell);
				btnAlign.SetActive(!isSelectSell);
				btnSelectCancel.SetActive(isSelectSell);
                btnSelectSell.LocalKey = isSelectSell ? E_LocalizeKey.A179 : E_LocalizeKey.A178;
			}
		}

		protected override void init()
		{
			goToggle = GetUIContainer.Get<Transform>("goToggle").gameObject;
			all = GetUIContainer.Get<UIToggleHelper>("all");
			equipment = GetUIContainer.Get<UIToggleHelper>("equipment");
			material = GetUIContainer.Get<UIToggleHelper>("material");
			consumable = GetUIContainer.Get<UIToggleHelper>("consumable");
			btnAlign = GetUIContainer.Get<UIButtonHelper>("btnAlign");
			btnSelectSell = GetUIContainer.Get<UIButtonHelper>("btnSelectSell");
			btnSelectCancel = GetUIContainer.Get<UIButtonHelper>("btnSelectCancel");
			btnGoCostume = GetUIContainer.Get<UIButtonHelper>("BtnGoCostume");
			btnGoPet = GetUIContainer.Get<UIButtonHelper>("BtnGoPet");
			labelSlotCount = GetUIContainer.Get<UILabel>("labelSlotCount");
			labelInventory = GetUIContainer.Get<UILabel>("LabelInvntory");
			labelInventory.gameObject.SetActive(false);
			background = GetUIContainer.Get<UISprite>("background");
			wrapContent = GetUIContainer.Get<UIWrapContentAdvancedTwo>("wrapContent");

            tf_Wrap = wrapContent.transform;
			panelWrap = GetUIContainer.Get<UIPanel>("panelWrap");

			// Tab handlers share actionSlotMode, which ignores the toggle being switched off.
			EventDelegate.Add(all.onChange, () =>
			{
				actionSlotMode(E_SlotMode.All);
			});
			EventDelegate.Add(equipment.onChange, () =>
			{
				actionSlotMode(E_SlotMode.Equip);
			});
			EventDelegate.Add(material.onChange, () =>
			{
				actionSlotMode(E_SlotMode.Material);
			});
			EventDelegate.Add(consumable.onChange, () =>
			{
				actionSlotMode(E_SlotMode.Consume);
			});

			EventDelegate.Add(btnAlign.onClick, onClickedBtnAlign);
			EventDelegate.Add(btnSelectSell.onClick, onClickedBtnSelectSell);
			EventDelegate.Add(btnSelectCancel.onClick, SelectCancel);
			// A second delegate on the same button, so cancelling both leaves sell-select mode and
			// plays the sound.
			EventDelegate.Add(btnSelectCancel.onClick, () =>
			{
				SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
			});
			EventDelegate.Add(btnGoCostume.onClick, () =>
			{
				CashShopUIManager.CreateUI(E_ShopType.Costume, E_DetailShopType.Detail01);
				SoundManager.Instance.PlayEffect(E_SoundPath.PopUpOpen01);
			});
			EventDelegate.Add(btnGoPet.onClick, () =>
			{
				CashShopUIManager.CreateUI(E_ShopType.Pet, E_DetailShopType.Detail01);
				SoundManager.Instance.PlayEffect(E_SoundPath.PopUpOpen01);
			});

			
			btnGoCostume.SetActive(false);
			btnGoPet.SetActive(false);

			btnSelectCancel.SetActive(IsSelectSell);

            // Starting grid length before any mode is shown; setMaxIndex resets it on each update.
            wrapContent.MaxIndex = (int)BasisType.INVEN_MAX_SLOT.GetInt();
            wrapContent.onInitializeItem = onInitializeItem;

            // Only children that have a UIItemSlot are registered; onInitializeItem skips cells
            // missing from this map.
            slotDic = new Dictionary<Transform, UIItemSlot>(wrapContent.CachedTransform.childCount);
            foreach(Transform trans in wrapContent.CachedTransform)
            {
                UIItemSlot slot = trans.GetComponent<UIItemSlot>();
                if (slot == null)
                    continue;

                slotDic.Add(trans, slot);
                slot.onClickedItemInfo = onClickedItemInfo;
                slot.onItemChecked = onItemChecked;
                slot.onUnLock = onUnLock;
            }
		}

		protected override void destroy()
		{
			Reset();
		}

		protected override void overrideShowWindow(bool show)
		{
			if(show == true)
				UpdateWindow();
		}

		protected override void onLocalize()
		{
			all.LocalKey = E_LocalizeKey.A173;
			equipment.LocalKey = E_LocalizeKey.A174;
			material.LocalKey = E_LocalizeKey.A175;
			consumable.LocalKey = E_LocalizeKey.A176;
			btnAlign.LocalKey = E_LocalizeKey.A177;
			btnSelectSell.LocalKey = isSelectSell ? E_LocalizeKey.A179 : E_LocalizeKey.A178;
			btnSelectCancel.LocalKey = E_LocalizeKey.A219;
			btnGoCostume.LocalKey = E_LocalizeKey.A716;
			btnGoPet.LocalKey = E_LocalizeKey.A717;
		}

		void onClickedBtnAlign()
		{
			Constants.Log("onClickedBtnAlign");
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
		}

		void onClickedBtnSelectSell()
		{
			// The first press enters select mode; a press while already selecting passes the
			// current selection to the listener without leaving the mode.
			if (isSelectSell)
			{
				if (onSelledItemList != null)
					onSelledItemList(selectItemList);
			}
			else
			{
                IsSelectSell = true;
			}
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
		}

		void onInitializeItem(Transform tf, int wrapIndex, int realIndex)
		{
            UIItemSlot slot = !slotDic.ContainsKey(tf) ? null : slotDic[tf];
            if (slot == null)
                return;

            // Cell realIndex 1 holds the first item, so realIndex 0 gives index -1 and falls into
            // the else branch.
            int index = realIndex - 1;
            if (0 <= index && index < showSlotCount)
            {
                // Indices past the item count but inside showSlotCount get null, which draws an
                // empty slot.
                DCharItem itemInfo = index < inventoryCount ? itemInfoList[index] : null;
                bool isSelected = selectItemList.Contains(itemInfo);
                
				slot.SetData(itemInfo);
                slot.UpdateToggle(isSelected);
            }
            else
            {
                if (isShowBagSlot)
                {
                    // Only the cell just past the owned slot count gets lock mode true; with 40
                    // owned slots that is index 40, and every later cell gets false.
                    bool isLock = index == inventorySlotCount;
                    slot.SetLockMode(isLock);
                }
                else
                {
                    slot.SetActive(false);
                }
            }
		}
		void onClickedItemInfo(DCharItem itemInfo)
		{
			if (itemInfo == null)
				return;

			// Opening item details is blocked while selecting items to sell.
			if (isSelectSell)
			{
				LocalUtil.ShowNotice(E_LocalizeKey.A544);
				return;
			}

			CustomUtils.Execute<DCharItem>(onClickedItem, itemInfo);
		}

		void onItemChecked(DCharItem itemInfo, bool isCheck)
		{
			if (itemInfo == null)
				return;

			if (isCheck == true)
			{
				// Contains checks keep the selection free of duplicates and make unchecking an
				// unselected item do nothing.
				if (!selectItemList.Contains(itemInfo))
					selectItemList.Add(itemInfo);
			}
			else
			{
				if (selectItemList.Contains(itemInfo))
					selectItemList.Remove(itemInfo);
			}
		}

		void onUnLock(bool isUseDia)
		{
			// Stopped by name because it is started by name below, so at most one countdown from
			// this window keeps running.
			StopCoroutine("popupCountDown");

			if (isUseDia == true)
			{
				//..다이아 사용일때는 확인 팝업 띄운다.
				EventDelegate.Callback yes = () => {
					sendProtocol(isUseDia);
				};

				MessageBoxUIManager.MessageBoxInitDelegate initDele = (instance) => {
					// The countdown starts when the popup is initialised and receives that popup
					// instance.
					StartCoroutine("popupCountDown", instance);
				};

				string title = LocalUtil.ToText(E_LocalizeKey.A230);
				MessageBoxUIManager.ShowYesNo(title, yes, null, null, null, initDele);
			}
			else
			{
				sendProtocol(isUseDia);
			}
		}

		public void Reset()
		{
			itemDic.Clear();
		}
		public void OnChangedInvenMode(E_InvenMode invenMode)
		{
			// Repeating the current mode changes nothing, so a caller must use UpdateWindow or
			// Reset to refresh it.
			if (this.invenMode == invenMode)
				return;

			this.invenMode = invenMode;

			btnSelectSell.SetActive(invenMode == E_InvenMode.Bag);
			btnGoCostume.SetActive(invenMode == E_InvenMode.Costume);
            btnGoPet.SetActive(invenMode == E_InvenMode.Pet);

			// Storage uses the taller 604 background; every other mode uses 514.
			background.height = invenMode != E_InvenMode.Storage ? 514 : 604;

			// The mSlotMode setter ignores an equal value, so when the tab is already All the
			// update is called directly.
			if (slotMode == E_SlotMode.All)
				updateSlotMode();
			else
			{
				all.instantTweenValue = true;
				mSlotMode = E_SlotMode.All;
			}
		}
		public void SelectCancel()
		{
			IsSelectSell = false;
		}
		public void UpdateWindow(bool isSort = true)
		{
            if (NonCreateSingleton<InventoryManager>.Instance == null)
                return;

            // 타입별로 길이 기억 해두기.
			if (!itemDic.ContainsKey(invenMode))
				itemDic.Add(invenMode, new Dictionary<E_SlotMode, List<DCharItem>>());

			if (!itemDic[invenMode].ContainsKey(slotMode))
			{
                // 이전에는 인벤, 저장상자를 합쳐서 했었은데 이제는 필터에서 인벤만 가져오자.
                E_InvenMode listMode = invenMode == E_InvenMode.Storage ? (E_InvenMode)0 : invenMode;

                List<DCharItem> itemInfoList = NonCreateSingleton<InventoryManager>.Instance.GetItemList(listMode);
				List<DCharItem> copyItemInfoList = null;

				if (itemInfoList != null)
				{
					switch (slotMode)
					{
						case E_SlotMode.All:
							copyItemInfoList = new List<DCharItem>(itemInfoList);
							break;
						case E_SlotMode.Equip:
							// Equip takes every non-joinable item, Material takes joinable
							// non-consumables, and Consume takes every consumable.
							copyItemInfoList = itemInfoList.FindAll(itemInfo => itemInfo.mItem.item_type.IsJoinable == false);
							break;
						case E_SlotMode.Material:
							copyItemInfoList = itemInfoList.FindAll(itemInfo => itemInfo.mItem.item_type.IsJoinable == true && itemInfo.mItem.item_type.IsConsume == false);
							break;
						case E_SlotMode.Consume:
							copyItemInfoList = itemInfoList.FindAll(itemInfo => itemInfo.mItem.item_type.IsConsume == true);
							break;
					}
				}

				//..장착아이템 제외
				if (copyItemInfoList != null)
				{
					// Items that are currently equipped are left out of every tab's list.
					copyItemInfoList.RemoveAll(item => 
					{
						bool isTrue = true;
						return item.item_pos.IsCurEquipped == isTrue;
					});
				}

				// A null list is cached too, and inventoryCount then reads 0.
				itemDic[invenMode].Add(slotMode, copyItemInfoList);

			}

            // The flag picks which wrapContent refresh is used; either way the label and grid
            // length are updated afterwards.
            if (isSort)
                wrapContent.SortBasedOnScrollMovement();
			else
				wrapContent.UpdateItem();

			updateSlotCount();
			setMaxIndex();    
		}

		void actionSlotMode(E_SlotMode slotMode)
		{
			// NGUI fires onChange for the toggle being switched off as well, so only the toggle
			// turning on sets the mode.
			if (UIToggle.current.value)
				mSlotMode = slotMode;
		}
		void updateSlotMode()
		{
			UpdateWindow();
			IsSelectSell = false;
		}

		void updateSlotCount()
		{
			labelInventory.text = LocalUtil.ToText(E_LocalizeKey.A1119, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.UserName) + 
				" ([ff6322]" + inventoryCount + "[-]/" + inventorySlotCount + ")";

			// Bag-like modes show count/slots in green, for example "12[00FF00]/40[-]"; other
			// modes show nothing.
			labelSlotCount.text = !isShowBagSlot ? string.Empty : inventoryCount + "[00FF00]/" + inventorySlotCount + "[-]";
		}

		void setMaxIndex()
		{
			bool isBagMode = invenMode == E_InvenMode.Bag;
			bool isStorageMode = invenMode == E_InvenMode.Storage;

			CustomUtils.SetActive(goToggle, isBagMode);
			labelInventory.gameObject.SetActive(isStorageMode);

			if (isBagMode || isStorageMode)
			{
				// Bag and storage share a wrap position but differ in top anchor; all other modes
				// use positionOther and panelRelativeOther.
				panelWrap.topAnchor.absolute = isStorageMode ? panelRelativeStorage : panelRelativeBag;
				tf_Wrap.localPosition = positionBag;
			}
			else
			{
				panelWrap.topAnchor.absolute = panelRelativeOther;
				tf_Wrap.localPosition = positionOther;
			}

            // Bag-like modes keep the full INVEN_MAX_SLOT length so lock cells can appear past the
            // owned slots; other modes stop at showSlotCount.
            wrapContent.MaxIndex = !isShowBagSlot ? showSlotCount : (int)BasisType.INVEN_MAX_SLOT.GetInt();
		}

		void setSelectMode(bool isSelect)
		{
            // 슬롯 체크 모드로 변경.
			foreach (UIItemSlot slot in slotDic.Values)
                slot.SetSelectModeInven(isSelect);

			// Leaving select mode drops the selection; entering it keeps the current list.
			if (!isSelect)
				selectItemList.Clear();
		}

		void sendProtocol(bool isUseDia)
		{
            if (NonCreateSingleton<InventoryManager>.Instance == null)
                return;
            
			// The expansion request is sent only when CoinCheck passes for the current dia cost,
			// whichever path called this.
			if (CustomUtils.CoinCheck(costExpandInventory, E_CoinType.Dia, true))
				NonCreateSingleton<InventoryManager>.Instance.SendInvenExpand(isUseDia);
		}

		IEnumerator popupCountDown(MessageBoxUIManager instance)
		{
			string textTitle = LocalUtil.ToText(E_LocalizeKey.A516);
			instance.InitTitle(textTitle);

			string textCost = LocalUtil.ToText(E_LocalizeKey.A518);
			int savedCost = -1;

			while (inventoryRemainTime > 0f)
			{
				// For example, 125.7 s left gives 2 minutes and 5 seconds.
				int minutes = (int)(inventoryRemainTime / 60f);
				int seconds = (int)(inventoryRemainTime % 60f);

				// Unity's null check also catches a popup destroyed while the coroutine waits.
				if (instance == null)
					yield break;

				// The cost line is rebuilt only when the per-interval cost changes, not every
				// second.
				if (savedCost != costExpandInventory)
				{
					savedCost = costExpandInventory;
					instance.InitCost(textCost, savedCost, E_CoinType.Dia);
				}

				instance.SetSubDesc(LocalUtil.ToText(E_LocalizeKey.A231, minutes, seconds));

				yield return new WaitForSeconds(1f);
			}

			// When the remaining time runs out, the popup closes itself.
			if (instance != null)
				instance.DestroyUI();
		}
	}
}
