/*
 * Shows one kind of helper material in a selector, together with its name, a count out of a
 * maximum and a description whose rate grows with the count. Init has to run first: it resolves
 * the helper item from its basis type and stores the maximum, the per-item rate and the
 * description key. SetData rejects data before that, or data for a different item. Both Reset and
 * SetData redraw the labels through updateWindow.
 */
using Script.Data.Enum;
using Script.Data.Item;
using Script.Data.Manager;
using Script.UI;
using Script.UI.Common;
using Script.UI.GoldShop;
using UnityEngine;

namespace Script.UI.GoldShop
{
	/// <summary>
	/// 소재보조 아이템표시기
	/// </summary>
	public class UIAssistItemInfo : MonoBehaviour
	{
		// Field
		[SerializeField]
		private UIItemSelector selector;
		[SerializeField]
		private UILabel labelItemName;
		[SerializeField]
		private UILabel labelItemDesc;

		/// <summary>
		/// Stays null until Init finds the item; SetData uses this to detect that Init was never
		/// called.
		/// </summary>
		private Item assistItem = null;		// 보조 아이템 정보
		private int maxSize = 0;
		private int upperRate = 0;
		private E_LocalizeKey descLocalKey;
		private GameObject myGameObject;

		public UIAssistItemInfo()
		{
		}

		// Property

		/// <summary>
		/// 아이템 정보 가져오기
		/// </summary>
		public DCharItem mItemInfo
		{
			get {
				return selector.mItemInfo;
			}
		}

		/// <summary>
		/// 아이템 갯수 가져오기
		/// </summary>
		public int mSize
		{
			get {
				return selector.mSize;
			}
		}

		public string AssistItemName
		{
			get {
				return assistItem != null ? assistItem.Name : string.Empty;
			}
		}

		// Function

		private void Awake()
		{
			myGameObject = gameObject;
		}

		/// <summary>
		/// 초기화
		/// </summary>
		/// <param name="basisItem">보조 아이템 종류</param>
		public void Init(E_BasisItem basisItem, int maxSize, int upperRate, E_LocalizeKey descLocalKey)
		{
			// Without ItemDataManager the method returns before storing maxSize, upperRate or
			// descLocalKey, so their earlier values remain.
			if (NonCreateSingleton<ItemDataManager>.Instance == null) return;

			int itemCode = BasisType.GetItemID(basisItem);
			assistItem = NonCreateSingleton<ItemDataManager>.Instance.GetItem(itemCode);

			this.maxSize = maxSize;
			this.upperRate = upperRate;
			this.descLocalKey = descLocalKey;

			// When the lookup fails, maxSize, upperRate and descLocalKey have already been stored,
			// and only the error is logged.
			if (assistItem == null) {
				Constants.LogError("보조 아이템이 존재하지 않습니다. ItemCode :", itemCode);
				return;
			}
		}

		/// <summary>
		/// 창 초기화
		/// </summary>
		public void Reset()
		{
			selector.Reset();
			updateWindow();
		}

		/// <summary>
		/// 데이터 설정
		/// </summary>
		/// <param name="itemInfo">아이템 정보</param>
		/// <param name="size">아이템 갯수</param>
		public void SetData(DCharItem itemInfo, int size)
		{
			if (assistItem == null) {
				Constants.LogError("Init을 하지 않았습니다.");
				return;
			}

			// A null itemInfo passes this check and clears the selector; a non-null item must have
			// the same item_id as assistItem.
			if (itemInfo != null && assistItem.item_id != itemInfo.item_id) {
				Constants.LogError("종류에 맞지 않는 보조 아이템 AssistItem : ", assistItem.item_id, ", ItemInfo : ", itemInfo.item_id);
				return;
			}

			selector.SetData(itemInfo, size);
			// The selector is shown only when there is an item and its size is positive.
			selector.SelectorShow(itemInfo != null && size > 0);
			updateWindow();
		}

		/// <summary>
		/// 오브젝트 활성화
		/// </summary>
		/// <param name="isEnable">True이면 활성, False이면 비활성</param>
		public void SetActive(bool isEnable)
		{
			CustomUtils.SetActive(myGameObject, isEnable);
		}

		private void updateWindow()
		{
			// Example: an upperRate of 15 with 8 items gives 120, which is capped at 100. With a
			// maxSize of 10 the name label reads Name(8/10).
			int rate = upperRate * mSize;
			if (rate > 100) rate = 100;	// 최대 % 100 제한

			labelItemName.text = AssistItemName + "(" + mSize + "/" + maxSize + ")";
			labelItemDesc.text = LocalUtil.ToText(descLocalKey, rate);
		}
	}
}
