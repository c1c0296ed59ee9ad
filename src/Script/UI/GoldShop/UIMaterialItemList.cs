/*
 * Drives a scrolling list of item slots for one material list type and keeps the set of items the
 * player has picked from it. SetData reads visibility, select type and limits from the shop item
 * list, seeds the selection and hands the items to the wrap content, which recycles slots through
 * onInitializeItem. Slot check events go through onItemChecked, which applies the select-type
 * rules to selectItemList and reports the whole list through onClickedItemList. Awake must run
 * before SetData, since slotDic and the slot callbacks are built there.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using Script.UI.Common;
using Script.Data.Enum;

namespace Script.UI.GoldShop
{

	public class UIMaterialItemList : FindComponent
	{
		[SerializeField] private UILabel label;
		[SerializeField] private UIWrapContentAdvancedTwo wrapContent;
		public E_MaterialListType ListType;

		/// <summary>
		/// Built once in Awake from the wrap content's direct children; a child without a
		/// UIItemSlot is left out and never receives data.
		/// </summary>
		Dictionary<Transform, UIItemSlot> slotDic;
		List<DCharItem> itemInfoList;

		GameObject myGameObject;

		string mainDescription;
		GoldShopData.E_SelectType selectType;

		int maxItem;
		int maxItemSize;

		/// <summary>
		/// isNullMainItem is refreshed by each visible SetData; isRestriction changes only through
		/// SetRestriction.
		/// </summary>
		bool isNullMainItem, isRestriction;

		/// <summary>
		/// The same list instance is passed to every onClickedItemList call, so a receiver holding
		/// it sees later changes.
		/// </summary>
		List<DCharItem> selectItemList = new List<DCharItem>();
		public Action<E_MaterialListType, List<DCharItem>> onClickedItemList { get; set; }
		public Action<E_MaterialListType, DCharItem, int > onClickedItem { get; set; }

		void Awake(){
			myGameObject = gameObject;
			this.wrapContent.onInitializeItem = onInitializeItem;
			wrapContent.GetScrollView.disableDragIfFits = true;

			slotDic = new Dictionary<Transform, UIItemSlot>(this.wrapContent.CachedTransform.childCount);
			foreach(Transform tf in this.wrapContent.CachedTransform){
				UIItemSlot slot = tf.GetComponent<UIItemSlot>();

				if(slot == null){
					continue;
				}

				slotDic.Add(tf, slot);
				slot.onItemChecked = onItemChecked;
				slot.onClickedItemInfo = onClickedItemInfo;
			}
		}

		void onInitializeItem(Transform tf, int wrapIndex, int realIndex){
			UIItemSlot slot = slotDic.ContainsKey(tf) ? slotDic[tf] : null;
			if(slot == null){
				return;
			}

			// Wrap indices are offset by one: with 3 items, realIndex 1 to 3 show itemInfoList[0]
			// to [2], while realIndex 0 and 4 hide the slot.
			int tempIndex = realIndex -1;

			int count = itemInfoList != null ? itemInfoList.Count : 0;

			if(tempIndex < 0 || tempIndex >= count){
				slot.SetActive(false);
				return;
			}

			DCharItem info = itemInfoList[tempIndex];
            // Slots are recycled while scrolling, so the toggle is rebuilt from selectItemList
            // each time instead of being kept on the slot.
            bool isSelect = selectItemList.Contains(info);

			slot.SetData(info);

			slot.UpdateToggle(isSelect);
		}


		void onItemChecked(DCharItem itemInfo, bool isCheck){

			if(itemInfo == null){
				return;
			}

			List<UIItemSlot> unCheckSlotList = new List<UIItemSlot>();

			if(isCheck){

				// Change mode keeps at most one selection: every other slot is collected for
				// unchecking and the list is cleared before the new item is added.
				if( selectType == GoldShopData.E_SelectType.Change){
					foreach(UIItemSlot slot in slotDic.Values){
						if(slot.ItemInfo == itemInfo){
							continue;
						}

						unCheckSlotList.Add(slot);
					}

					this.selectItemList.Clear();
				}
					

				if(!selectItemList.Contains(itemInfo)){
					this.selectItemList.Add(itemInfo);
				}

			}
			else{
				if(selectItemList.Contains(itemInfo)){
					this.selectItemList.Remove(itemInfo);
				}
			}

			// With maxItem 3, the third check locks all slots and unchecking one drops the count
			// to 2 and unlocks them; while isRestriction is set, SetRestriction decides the lock
			// instead.
			if(this.selectType == GoldShopData.E_SelectType.Toggle && !isRestriction){
				bool isSelectLock = this.selectItemList.Count >= this.maxItem;
						
				setSelectLockMode(isSelectLock);
			}
                

			for(int i = 0; i < unCheckSlotList.Count; i ++ ){
				unCheckSlotList[i].UpdateToggle(false);
			}

			// Fires after every check or uncheck, even when the list did not change.
			if(this.onClickedItemList != null){
				this.onClickedItemList (ListType, selectItemList);
			}
		}

		void onClickedItemInfo(DCharItem itemInfo){
			if(itemInfo == null){
				return;
			}

			// Sub and Assist lists need a main item first; without one the main list's description
			// is shown as a notice and the click goes no further.
			if(ListType == E_MaterialListType.Sub || ListType == E_MaterialListType.Assist){
				if(isNullMainItem ){
					LocalUtil.ShowNotice(mainDescription);
					return;
				}
			}

			// Click mode forwards the item with maxItemSize; Toggle mode only shows a notice when
			// restricted or full; other select types do nothing here.
			switch(selectType){
				case GoldShopData.E_SelectType.Click:
					if(this.onClickedItem != null){
						this.onClickedItem(ListType, itemInfo, maxItemSize);
					}
					break;
				case GoldShopData.E_SelectType.Toggle:
					if(isRestriction){
						LocalUtil.ShowNotice(E_LocalizeKey.A476);
						return;
					}
						
					// A notice is shown once the count has reached maxItem.
					if(selectItemList.Count >= maxItem){
						LocalUtil.ShowNotice(E_LocalizeKey.A482);
						return;
					}
						
					
					break;
					
			}

		}

		//-----------------------------------------------------
		// Set
		//-----------------------------------------------------

		public void SetData(GoldShopData.GoldShopItemList goldShopItemList, E_DetailType type, DCharItem mainItemInfo){

			// Null input hides the list and clears its label.
			if(goldShopItemList == null){
				setActive(false);
				UICustomUtils.SetText(this.label, null);
				return;
			}

			bool isActive = goldShopItemList.GetIsShowList(ListType);
			setActive(isActive);

			if(isActive){
				this.isNullMainItem = mainItemInfo == null;

				selectType = goldShopItemList.GetSelectType(ListType);

				// The limits are read before the selection is applied below, so onItemChecked and
				// its lock check use this list's maxItem.
				maxItem = goldShopItemList.GetMaxItem(ListType);
				maxItemSize = goldShopItemList.GetMaxItemSize(ListType);

				if(ListType == E_MaterialListType.Main || ListType == E_MaterialListType.Decompose){
					// 주재료 || 툴
					if(this.isNullMainItem){
						// 해당 장비가 없음
						reset();
					}
					else{
						// 해당 장비가 있음
						onItemChecked(mainItemInfo, true);
					}

					// Main and Decompose slots stay selectable whether or not a main item exists.
					setSelectMode(true);


				}
				else{
					// Other lists start empty; reset reports only if something was selected
					// before.
					reset();

					// Kept for the notice shown when a Sub or Assist item is clicked without a
					// main item.
					mainDescription = goldShopItemList.GetDescription(E_MaterialListType.Main).Replace("1. ", string.Empty);
					// 일반 || 정령 재료 || 보조 재료
					switch(selectType){
						case GoldShopData.E_SelectType.Click:
						case GoldShopData.E_SelectType.AutoToggle:
							setSelectMode(false);
							break;
						case GoldShopData.E_SelectType.Change:
						case GoldShopData.E_SelectType.Toggle:
							// Change and Toggle lists become selectable only once a main item
							// exists.
							setSelectMode(!isNullMainItem);
							break;
					}



				}


				string desc = goldShopItemList.GetDescription(ListType);
				UICustomUtils.SetText(this.label, desc);

				// Init Wrap
				itemInfoList = goldShopItemList.GetItemList(ListType, mainItemInfo);
				wrapContent.MaxIndex = itemInfoList != null ? itemInfoList.Count : 0;
				// With 8 slots and 5 items the view uses plain Momentum; with 8 or more items it
				// also springs back.
				wrapContent.GetScrollView.dragEffect = wrapContent.MaxIndex >= slotDic.Values.Count ? 
					UIScrollView.DragEffect.MomentumAndSpring : UIScrollView.DragEffect.Momentum;

				wrapContent.SortBasedOnScrollMovement();
			}

		}

		/// <summary>
		/// An itemID of 0 or less clears the selection and an ID not in the list is ignored;
		/// otherwise the item is checked and the slot currently showing it, if any, is
		/// auto-selected.
		/// </summary>
		public void UpdateSelect(int itemID){
			if( this.itemInfoList == null){
				return;
			}

			if(itemID <= 0){
				reset( );
				return;
			}

			DCharItem itemInfo = itemInfoList.Find(a =>a.item_id == itemID);

			if(itemInfo == null){
				return;
			}

			onItemChecked(itemInfo, true);

			foreach(UIItemSlot slot in slotDic.Values){

				if(slot.ItemInfo == null){
					continue;
				}

				if(slot.ItemInfo == itemInfo){

					slot.AutoSelect();
					break;
				}
			}

		}


		//-----------------------------------------------------
		// Local
		//-----------------------------------------------------

		public void SetRestriction(bool isRestriction){

			if(selectType != GoldShopData.E_SelectType.Toggle){
				return;
			}
				
			// A list already at maxItem keeps its lock, and the restriction flag is left
			// unchanged.
			if(this.selectItemList.Count < maxItem ){
				this.isRestriction = isRestriction;
				setSelectLockMode(isRestriction);
			}	
		}


		void setActive(bool isEnable){
			CustomUtils.SetActive(myGameObject, isEnable);
		}

		void setSelectMode(bool isSelect){
			foreach(var kvp in this.slotDic){
				kvp.Value.SetSelectMode(isSelect);
			}
		}

		/// <summary>
		/// Slot toggles are not touched here; they follow selectItemList on the next
		/// onInitializeItem.
		/// </summary>
		void reset(){
            bool isChanged = this.selectItemList.Count > 0;
            this.selectItemList.Clear();

            if(isChanged && this.onClickedItemList != null){
                this.onClickedItemList(this.ListType, this.selectItemList);
            }
		}

		void setSelectLockMode(bool isSelectLock){
			foreach(var kvp in this.slotDic){
				kvp.Value.SelectLockMode(isSelectLock);
			}
		}

		public override void Find ()
		{
			FindComponentUtil.FindField<UILabel>(this);
			this.wrapContent = this.FindByName<UIWrapContentAdvancedTwo>("Panel/WrapContent");
		}
	}

}
