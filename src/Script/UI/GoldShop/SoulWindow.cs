/*
 * Runs a gold-shop window with two modes, soul enchanting and option changing, and two toggles
 * switch between them through _changeMode. The main slot holds the equipment item, the sub slot
 * holds the material (a soul or a capsule), and enchantInfo shows the item's three option rows and
 * reports row clicks back here. A click starts the slot animations and sends the request to
 * InventoryManager. ReceiveProtocol then waits for the main slot's animation to finish before it
 * shows the result window. updateLocalize redraws the labels that belong to the active mode, so
 * SetMainData and SetDataList call it after they change the slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Script.Data.Enum;
using Script.Data.Item;
using Script.Data.Manager;
using Script.GameSystem.Manager;
using Script.UI;
using Script.UI.Common;
using Script.UI.GoldShop;

namespace Script.UI.GoldShop
{
	/// <summary>
	/// Soul 상점창 처리기
	/// </summary>
	public class SoulWindow : GoldShopWindow
	{
		// Field
		private UIToggleHelper toggleEnchant;
		private UIToggleHelper toggleChange;
		private UIMainSelector mainSlot;
		private UISubSelector subSlot;
		private UILabel labelNeedSoul;
		private UILabel labelCapsule;
		private UILabel labelSuccessRate;
		private UIEnchantInfo enchantInfo;

		public SoulWindow()
		{
		}

		// Property

		/// <summary>
		/// 골드상점창 종류 가져오기
		/// </summary>
		public override E_GoldShopType ShopType
		{
			get {
				return E_GoldShopType.Soul;
			}
		}

		/// <summary>
		/// Raised only in option mode. It receives the clicked row's option text, the sub item's
		/// first option description (or null) and a callback; the change request is sent only when
		/// that callback gets true.
		/// </summary>
		public Action<string, string, Action<bool>> onShowChangeOptionPopup	// 옵션변경창 표시창 오픈 처리용
		{
			get;
			set;
		}

		// Function

		/// <summary>
		/// 초기화
		/// </summary>
		protected override void init()
		{
			// Each control is looked up by child name. All of them must resolve before the
			// handlers below are attached, because those handlers dereference toggleEnchant,
			// toggleChange and enchantInfo directly.
			toggleEnchant = GetUIContainer.Get<UIToggleHelper>("toggleEnchant");
			toggleChange = GetUIContainer.Get<UIToggleHelper>("toggleChange");
			mainSlot = GetUIContainer.Get<UIMainSelector>("mainSlot");
			subSlot = GetUIContainer.Get<UISubSelector>("subSlot");
			labelNeedSoul = GetUIContainer.Get<UILabel>("labelNeedSoul");
			labelCapsule = GetUIContainer.Get<UILabel>("labelCapsule");
			labelSuccessRate = GetUIContainer.Get<UILabel>("labelSuccessRate");
			enchantInfo = GetUIContainer.Get<UIEnchantInfo>("enchantInfo");

			// 이벤트 처리기 등록
			EventDelegate.Add(toggleEnchant.onChange, () =>
				{
					_changeMode(E_DetailType.Soul);
				}
			);

			EventDelegate.Add(toggleChange.onChange, () =>
				{
					_changeMode(E_DetailType.Option);
				}
			);

			// enchantInfo passes the clicked row number (1 to 3). Each handler acts only when the
			// current mode matches its button kind, so a soul click in option mode is ignored.
			enchantInfo.onClickedBtnSoul = onClickedBtnSoul;
			enchantInfo.onClickedBtnOption = onClickedBtnOption;

			_onShowInit = () => {
				toggleEnchant.instantTweenValue = true;
			};

			// The inherited main-item accessor reads mainSlot directly, so it returns null until
			// SetMainData has placed an item there.
			_getMainItem = () => {
				return mainSlot.mItemInfo;
			};
		}

		/// <summary>
		/// 해제
		/// </summary>
		protected override void destroy()
		{
		}

		protected override void overrideShowWindow(bool show)
		{
			_Init(show);
		}

		protected override void onLocalize()
		{
			toggleEnchant.LocalKey = E_LocalizeKey.A283;
			toggleChange.LocalKey = E_LocalizeKey.A641;
			updateLocalize();
		}

		/// <summary>
		/// 소울 인챈트 이벤트 처리기
		/// </summary>
		/// <param name="index"></param>
		/// <param name="count"></param>
		private void onClickedBtnSoul(byte index, short count)
		{
			// With no live InventoryManager, the method returns before any animation or sound, so
			// nothing visible happens either.
			if (NonCreateSingleton<InventoryManager>.Instance == null) return;

			if (_type == E_DetailType.Soul) {
				_sendProtocol();
				subSlot.PlayAni();
				mainSlot.PlayAni();
				SoundManager.Instance.PlayEffect(E_SoundPath.S9, 0);
				// The request carries the main item, the row index and the soul count that the row
				// supplied; it is sent after _sendProtocol and the animations have started.
				NonCreateSingleton<InventoryManager>.Instance.SendItemSoulGrant(_getMainItem(), index, count);
			}
		}

		/// <summary>
		/// 옵션 변경 이벤트 처리기
		/// </summary>
		/// <param name="index"></param>
		/// <param name="mainOption"></param>
		private void onClickedBtnOption(byte index, string mainOption)
		{
			if (NonCreateSingleton<InventoryManager>.Instance == null) return;

			if (_type == E_DetailType.Option) {
				// Null when the sub slot is empty; otherwise the capsule's first option is passed
				// to the popup for comparison.
				string subOption = subSlot.mItemInfo != null ? subSlot.mItemInfo.option_index1.GetSimpleDesc(true) : null;
				// The popup decides whether to proceed. A false result leaves the slots untouched
				// and sends nothing.
				CustomUtils.Execute(onShowChangeOptionPopup, mainOption, subOption, (isSendProtocol) =>
					{
						if (isSendProtocol) {
							_sendProtocol();
							subSlot.PlayAni();
							mainSlot.PlayAni();
							// Only the main item's number is sent; the row index is not part of
							// the option-change request.
							NonCreateSingleton<InventoryManager>.Instance.SendItemChangeOption(_getMainItem().item_no);
						}
					}
				);
			}
		}

		/// <summary>
		/// 창 초기화
		/// </summary>
		public override void Reset(bool isIncludeMain)
		{
			// With isIncludeMain false, the main slot and option rows stay as they are and only
			// the sub slot is cleared. enchantInfo resets in option style only when the mode is
			// Option.
			if (isIncludeMain) {
				mainSlot.Reset();
				enchantInfo.Reset(_type == E_DetailType.Option);
			}

			subSlot.Reset();
		}

		/// <summary>
		/// 창 갱신
		/// </summary>
		public override void UpdateWindow()
		{
			updateLocalize();
		}

		/// <summary>
		/// 메인 데이터 설정 처리
		/// </summary>
		/// <param name="itemInfo">아이템 정보</param>
		public override void SetMainData(DCharItem itemInfo)
		{
			// The sub slot is cleared first, so every new main item starts with no material
			// chosen.
			Reset(false);

			if (_type == E_DetailType.Soul) {
				// Example: setting item number 1001 again after an enchant gives 1001 == 1001, so
				// isShowChangeValue is true; switching from 1001 to 2002, or from an empty slot
				// (0) to 1001, gives false. Two nulls give 0 == 0, which is true.
				long beforeItemNo = mainSlot.mItemInfo != null ? mainSlot.mItemInfo.item_no : 0;
				long currentItemNo = itemInfo != null ? itemInfo.item_no : 0;
				bool isShowChangeValue = beforeItemNo == currentItemNo;

				mainSlot.SetData(itemInfo);
				enchantInfo.SetSoulData(itemInfo, isShowChangeValue);
				enchantInfo.SetSoulCount(0);

				// When no soul is selected, the code asks for the soul that matches the main
				// item's grade group. A code of 0 (no main item, or a grade outside B, A and S)
				// requests nothing.
				if (subSlot.mItemInfo == null) {
					int soulItemCode = getSoulItemCode();
					if (soulItemCode != 0) {
						CustomUtils.Execute(onUpdateSelect, soulItemCode);
					}
				}
			} else if (_type == E_DetailType.Option) {
				mainSlot.SetData(itemInfo);
				enchantInfo.SetOptionData(itemInfo);
			}

			updateLocalize();
		}

		/// <summary>
		/// 데이터 설정 처리
		/// </summary>
		/// <param name="listType">소재 리스트 종류</param>
		/// <param name="itemInfoList">아이템 정보 리스트</param>
		public override void SetDataList(E_MaterialListType listType, List<DCharItem> itemInfoList)
		{
			// Only the first entry of the list is used, and an empty list gives null.
			DCharItem subData = (itemInfoList.Count > 0) ? itemInfoList[0] : null;

			if (_type == E_DetailType.Soul) {
				subSlot.SetData(subData);
				subSlot.SelectorShow(true);
				
				DCharItem mainItem = _getMainItem();
				// In soul mode the main selector appears only when there is a main item and the
				// sub slot holds at least one soul; the same count is pushed to every option row.
				bool isShowSelector = mainItem != null && subSlot.mSize > 0;
				enchantInfo.SetSoulCount(subSlot.mSize);
				mainSlot.SelectorShow(isShowSelector);
			} else if (_type == E_DetailType.Option) {
				// In option mode, having no capsule clears the sub slot and hides the main
				// selector. Either way, SetCapsuleData sets each row's gold cost, which is 0 when
				// subData is null.
				if (subData == null) {
					subSlot.Reset();
					mainSlot.SelectorShow(false);
				} else {
					subSlot.SetData(subData);
					subSlot.SelectorShow(true);
					mainSlot.SelectorShow(true);
				}

				enchantInfo.SetCapsuleData(subData);
				updateLocalize();
			}
		}

		public override void SetSubData(E_MaterialListType listType, DCharItem itemInfo, int size)
		{
		}

		/// <summary>
		/// 서버 패킷 처리
		/// </summary>
		/// <param name="receiveType">받은 패킷 종류</param>
		public override void ReceiveProtocol(E_ServerReceiveType receiveType)
		{
			// Responses that arrive while the window is hidden are dropped, so no result window
			// opens for them.
			if (!IsShow) return;

			// The callback is replaced on every response and captures that response's type. The
			// result window opens only after the main slot's end animation calls it.
			mainSlot.onEndAnimation = () =>
				{
					onEndAnimation(receiveType);
				};
			mainSlot.OnServerReceive();
		}

		/// <summary>
		/// 작업 종료시 처리
		/// </summary>
		/// <param name="receiveType">서버 완료 메시지</param>
		private void onEndAnimation(E_ServerReceiveType receiveType)
		{
			_showResultWindow(receiveType);
		}

		/// <summary>
		/// 옵션 변경 시스템 메시지에 의한 옵션 변경 모드 전환
		/// </summary>
		public void SetOptionChangeMode()
		{
			// The coroutine is started by name. It waits one frame and then turns on toggleChange,
			// whose onChange handler switches the mode to Option.
			StartCoroutine("waitStart");
		}

		private IEnumerator waitStart()
		{
			yield return null;
			toggleChange.value = true;
		}

		/// <summary>
		/// 지역화 처리
		/// </summary>
		private void updateLocalize()
		{
			// In soul mode the label shows the help text, followed by the coloured name of the
			// soul needed for the current main item's grade. When no such item is found, only the
			// help text appears.
			if (_type == E_DetailType.Soul) {
				string enchantHelp = LocalUtil.ToText(E_LocalizeKey.A500);
				int itemCode = getSoulItemCode();
				Item item = NonCreateSingleton<ItemDataManager>.Instance != null ? NonCreateSingleton<ItemDataManager>.Instance.GetItem(itemCode) : null;

				if (item == null) {
					labelNeedSoul.text = enchantHelp;
				} else {
					labelNeedSoul.text = enchantHelp + " : " + item.NameWithColor;
				}
			} else if (_type == E_DetailType.Option) {
				DCharItem capsule = subSlot.mItemInfo;
				// Shows the capsule's name, or a placeholder text when the slot is empty. The
				// success rate uses the capsule's base_value1, or 0 without a capsule.
				labelCapsule.text = capsule != null ? capsule.mItem.NameWithColor : LocalUtil.ToText(E_LocalizeKey.A639);
                Int16 upperRate = 0;
                if (capsule != null)
                {
                    upperRate = capsule.base_value1;
                }
                labelSuccessRate.text = LocalUtil.ToText(E_LocalizeKey.A640, upperRate);
			}
		}

		/// <summary>
		/// Maps the main item's grade group to a soul item ID: B to SOUL_B, A to SOUL_A and S to
		/// SOUL_S. It returns 0 when there is no main item or the group is another one, and callers
		/// treat 0 as no soul.
		/// </summary>
		private int getSoulItemCode()
		{
			DCharItem itemInfo = _getMainItem();
			if (itemInfo == null) return 0;

			E_ItemGradeGroup gradeGroup = ItemGradeUtil.GetGradeGroup(itemInfo.mItem.item_grade);
			switch (gradeGroup) {
				case E_ItemGradeGroup.B_GROUP:
					return BasisType.GetItemID(E_BasisItem.SOUL_B);

				case E_ItemGradeGroup.A_GROUP:
					return BasisType.GetItemID(E_BasisItem.SOUL_A);

				case E_ItemGradeGroup.S_GROUP:
					return BasisType.GetItemID(E_BasisItem.SOUL_S);

				default:
					return 0;
			}
		}
	}
}
