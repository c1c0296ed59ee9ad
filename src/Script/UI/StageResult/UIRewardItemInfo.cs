/*
 * Fills two fixed sets of item slots, card rewards and stage rewards, from reward lists, then on
 * success reveals them slot by slot. Both sets are revealed at the same time, one slot every half
 * second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Script.UI.StageResult
{
	public class UIRewardItemInfo : FindComponent
	{
		[SerializeField]
		UILabel labelCardRewardItem;
		[SerializeField]
		UILabel labelStageRewardItem;
		[SerializeField]
		StageResultItemList CardItemList;
		[SerializeField]
		StageResultItemList StageItemList;

		public void SetData(List<DGiftObject> cardRewardList, List<DGiftObject> stageRewardList)
		{
			for(int i = 0; i < CardItemList.ItemList.Count; i++ )
			{
				var cardItem = CardItemList.ItemList[i];
				// Slots beyond the end of the reward list are reset to an empty item.
				if( cardRewardList.Count > i )
				{
					cardItem.SetData(cardRewardList[i]);
				}
				else
				{
					CardItemList.ItemList[i].SetData(0, 0, 0, false);
				}
			}

			for (int i = 0; i < StageItemList.ItemList.Count; i++)
			{
				var stageItem = StageItemList.ItemList[i];
				if (stageRewardList.Count > i)
				{
					stageItem.SetData(stageRewardList[i]);
				}
				else
				{
					StageItemList.ItemList[i].SetData(0, 0, 0, false);
				}
			}
		}

		public void ShowUI(bool isFail)
		{
			labelCardRewardItem.text = LocalUtil.ToText(Data.Enum.E_LocalizeKey.A1075);
			labelStageRewardItem.text = LocalUtil.ToText(Data.Enum.E_LocalizeKey.A1076);

			for( int i = 0; i < CardItemList.ItemList.Count; ++i )
			{
				CardItemList.ItemList[i].SetActive(false);
			}

			for (int i = 0; i < StageItemList.ItemList.Count; ++i)
			{
				StageItemList.ItemList[i].SetActive(false);
			}

			// Items stay hidden on failure; on success the two reveal coroutines run side by side.
			if (!isFail)
			{
				StartCoroutine("showGetCardItems");
				StartCoroutine("showGetStageItems");
			}
		}

		IEnumerator showGetCardItems()
		{
			for (int i = 0; i < CardItemList.ItemList.Count; ++i)
			{
				CardItemList.ItemList[i].SetActive(false);
			}

			// Waits before each slot, so with three slots the last appears after 1.5 s. Slots
			// whose GiftObject is null stay hidden.
			for (int i = 0; i < CardItemList.ItemList.Count; ++i)
			{
				yield return new WaitForSeconds(0.5f);
				CardItemList.ItemList[i].SetActive(CardItemList.ItemList[i].GiftObject != null);
			}
		}

		IEnumerator showGetStageItems()
		{
			for (int i = 0; i < StageItemList.ItemList.Count; ++i)
			{
				StageItemList.ItemList[i].SetActive(false);
			}

			for (int i = 0; i < StageItemList.ItemList.Count; ++i)
			{
				yield return new WaitForSeconds(0.5f);
				StageItemList.ItemList[i].SetActive(StageItemList.ItemList[i].GiftObject != null);
			}
		}

		public override void Find()
		{
			FindComponentUtil.FindField<UILabel>(this);
			FindComponentUtil.FindField<StageResultItemList>(this);
		}
	}
}
