/*
 * Fills the costume storage list for the preview UI and keeps its slot selection in step with
 * CostumePreviewWindow. init wires each pooled slot to the preview window: a click stores the gift
 * in the preview slot for the current tab and clears the other list slots. Switching tabs rebuilds
 * the list from the manager's CostumeBoxDic. InitTab selects the first tab, and the preview window
 * calls SelectedCheck back when one of its own slots is clicked.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Script.Data;
using Script.Data.Enum;
using Script.Data.Item;
using Script.Data.Manager;
using Script.GameSystem.Manager;
using Script.UI;
using Script.UI.Base;
using Script.UI.CostumePreview.Data;
using Script.UI.Common;


/// <summary>
/// 코스튬 미리보기 UI - 코스튬 선택 윈도우
/// </summary>
namespace Script.UI.CostumePreview
{
	public class CostumeListWindow : WindowObject
	{
		TabHelper<E_CostumePreviewTab> tabHelper;
		UIWrapContentTwoHelper<CostumePreviewSlot, DGiftObject> wrapContent;
		UISprite background;

		protected override void init()
		{
			tabHelper = new TabHelper<E_CostumePreviewTab>(GetUIContainer.Get<Transform>("Toggle").gameObject);
			tabHelper.FindChildsInToggleHelper();

			wrapContent = new UIWrapContentTwoHelper<CostumePreviewSlot, DGiftObject>(GetUIContainer.Get<UIWrapContentAdvancedTwo>("WrapContent"));

			background = GetUIContainer.Get<UISprite>("sideBG");

			// 셀 선택 관련 이벤트
			CostumePreviewWindow previewWindow = UIManagerSingleton<CostumePreviewUIManager>.Instance.GetWindow<CostumePreviewWindow>();
			// The preview window fetched above must already be reachable through the manager when
			// init runs, because every slot handler is bound to it here.
			foreach (CostumePreviewSlot pcp in wrapContent.GetListT())
			{
				CostumePreviewSlot temp = pcp;
				temp.OnSelectedCostumeCheck += previewWindow.IsSelectedCostume;
				temp.OnClickItem += (giftObject) =>
				{
					previewWindow.SetCostumeData(tabHelper.SelectedTab, giftObject);
					SlotCheckFalse(giftObject);
				};
			}

			// 버튼 클릭 이벤트
			EventDelegate.Add(GetUIContainer.Get<UIButton>("BtnClose").onClick, () =>
			{
				UIManagerSingleton<CostumePreviewUIManager>.DestroyUI();
				SoundManager.Instance.PlayEffect(E_SoundPath.BtnBack01);
			});

			// 탭 변경 시 해당 보관함 리스트 생성
			tabHelper.onChangedTab += (tab) =>
			{
				List<DGiftObject> list = new List<DGiftObject>();

				// With more than one storage tab, the list comes from the selected tab, or stays
				// empty if that tab has no entry. With one or zero tabs, the only list is shown,
				// the side background is resized and the tabs are hidden below.
				if (UIManagerSingleton<CostumePreviewUIManager>.Instance.CostumeBoxDic.Count > 1)
				{
					if (UIManagerSingleton<CostumePreviewUIManager>.Instance.CostumeBoxDic.ContainsKey(tab))
					{
						list = UIManagerSingleton<CostumePreviewUIManager>.Instance.CostumeBoxDic[tab];
					}
				}
				else
				{
					foreach (List<DGiftObject> ls in UIManagerSingleton<CostumePreviewUIManager>.Instance.CostumeBoxDic.Values)
					{
						list = ls;
					}
					background.height = 595;
				}

				// Sorts the manager's own list in place, higher item_grade first and then
				// ascending gift id; e.g. gifts 20, 40 and 10 with grades 3, 5 and 5 end up as 10,
				// 40, 20.
				list.Sort((a, b) =>
				{
					Item aItem = ItemDataManager.Instance.GetItem(a.gift);
					Item bItem = ItemDataManager.Instance.GetItem(b.gift);

					int result = bItem.item_grade.CompareTo(aItem.item_grade);
					if (result != 0) return result;

					return a.gift.CompareTo(b.gift);
				});

				wrapContent.SetData(list);

				if (UIManagerSingleton<CostumePreviewUIManager>.Instance.CostumeBoxDic.Count <= 1)
					tabHelper.SetActive(false);

				// Each tab change starts a new SortList run, which re-sorts the wrap content after
				// the new data has been set.
				StartCoroutine("SortList");
			};
		}

		// UIWrapContentAdvancedTwo의 Awake와 Strat함수 다음에 실행
		private IEnumerator SortList()
		{
			yield return null;
			yield return null;
			wrapContent.SortBasedOnScrollMovement();
		}

		protected override void destroy() { }

		protected override void overrideShowWindow(bool show) { }

		protected override void onLocalize() { }

		// 각 코스튬 탭으로 이동시키는 함수 (UIManager에서 호출)
		public void InitTab()
		{
			// Copies the keys into a list and takes the first one, which throws when CostumeBoxDic
			// is empty.
			tabHelper.SelectTab(new List<E_CostumePreviewTab>(UIManagerSingleton<CostumePreviewUIManager>.Instance.CostumeBoxDic.Keys)[0]);
		}

		// 보관함의 셀 선택 상태 변경 (UIManager PreviewCostumeItem에서 호출)
		// giftObject : 셀이 닫을 bag 변수
		public void SelectedCheck(DGiftObject giftObject)
		{
			foreach (CostumePreviewSlot pain in wrapContent.GetListT())
			{
				CostumePreviewSlot renge = pain;
				// Uses == on the DGiftObject itself, not a comparison of gift ids as in
				// CostumePreviewWindow.IsSelectedCostume.
				if (renge.GiftObject == giftObject)
					renge.onClickButton();
			}
		}

		// 보관함의 다른 셀들 선택 상태 해제
		private void SlotCheckFalse(DGiftObject giftObject)
		{
			foreach (CostumePreviewSlot pain in wrapContent.GetListT())
			{
				CostumePreviewSlot renge = pain;
				// Deselects every slot except the one holding the clicked gift, which is left
				// untouched.
				if (renge.GiftObject != giftObject)
					renge.SelectFalse();
			}
		}
	}
}
