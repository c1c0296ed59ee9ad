/*
 * Shows the soul yield of a decomposition with one entry for each grade (S, A and B) and checks
 * whether the inventory has room for it. Awake initialises each ResultSoulItem with its soul type,
 * which resolves the icon path and the item code. SetData then sets the counts and re-lays the
 * grid. IsCheckInvenSlot counts the soul kinds that will be produced but are not yet in the
 * inventory, and compares that number with the free inventory slots.
 */
using Script.Data.Enum;
using Script.Data.Item;
using Script.Data.Manager;
using Script.GameSystem.Job;
using Script.GameSystem.Manager;
using Script.UI.Common;
using Script.UI.GoldShop;
using UnityEngine;

namespace Script.UI.GoldShop
{
	/// <summary>
	/// 해체창 결과 표시기
	/// </summary>
	public class UIDecomposeResult : BaseLocalizeLabel
	{
		// Field
		[SerializeField]
		private UIGrid grid;
		[SerializeField]
		private UILabel labelSoulDescription;
		[SerializeField]
		private ResultSoulItem itemSoulS;
		[SerializeField]
		private ResultSoulItem itemSoulA;
		[SerializeField]
		private ResultSoulItem itemSoulB;
		private GameObject go;

		public UIDecomposeResult()
		{
		}

		/// <summary>
		/// Caches gameObject on first use, so SetActive works even before Awake has run.
		/// </summary>
		private GameObject myGameObject
		{
			get {
				if (go == null) {
					go = gameObject;
				}
				return go;
			}
		}

		// Function

		protected override void Awake()
		{
			base.Awake();

			// Each entry is null-checked because any of them may be unassigned.
			if (itemSoulS != null) {
				itemSoulS.Init(E_BasisItem.SOUL_S);
			}

			if (itemSoulA != null) {
				itemSoulA.Init(E_BasisItem.SOUL_A);
			}

			if (itemSoulB != null) {
				itemSoulB.Init(E_BasisItem.SOUL_B);
			}
		}

		/// <summary>
		/// 데이터 설정
		/// </summary>
		public void SetData(int resultSoulS, int resultSoulA, int resultSoulB, bool isZeroShow)
		{
			// With isZeroShow false, entries whose count is zero or less are hidden.
			if (itemSoulS != null) {
				itemSoulS.SetSize(resultSoulS, isZeroShow);
			}

			if (itemSoulA != null) {
				itemSoulA.SetSize(resultSoulA, isZeroShow);
			}

			if (itemSoulB != null) {
				itemSoulB.SetSize(resultSoulB, isZeroShow);
			}

			if (grid != null) {
				// The grid is re-laid after the entries are shown or hidden, so the visible
				// entries close the gaps.
				grid.Reposition();
			}
		}

		public bool IsCheckInvenSlot
		{
			get {
				// Reports no room (false) when InventoryManager is not available.
				if (NonCreateSingleton<InventoryManager>.Instance == null) return false;

				int existSoulCount = 0;
				if (itemSoulS != null && itemSoulS.IsCheckDoesExistedSoul) existSoulCount++;
				if (itemSoulA != null && itemSoulA.IsCheckDoesExistedSoul) existSoulCount++;
				if (itemSoulB != null && itemSoulB.IsCheckDoesExistedSoul) existSoulCount++;

				// Example: S and B souls will be produced, no S soul is in the inventory, and a B
				// soul already is. That gives existSoulCount 1, so the result is true when at
				// least one slot is free. Only kinds with no existing inventory item are counted.
				return NonCreateSingleton<InventoryManager>.Instance.RemainInventoryCount >= existSoulCount;
			}
		}

		protected override void onLocalize()
		{
			UICustomUtils.SetText(labelSoulDescription, E_LocalizeKey.A497);
		}

		/// <summary>
		/// 오브젝트 활성화
		/// </summary>
		/// <param name="isEnable">True이면 활성, False이면 비활성</param>
		public void SetActive(bool isEnable)
		{
			CustomUtils.SetActive(myGameObject, isEnable);
		}

		/// <summary>
		/// 컴포넌트 검색
		/// </summary>
		public override void Find()
		{
			FindComponentUtil.FindField<UILabel>(this);
			grid = GetComponent<UIGrid>();

			Transform tf = transform;
			// Builds the entries from the children Soul01, Soul02 and Soul03, mapped to S, A and
			// B.
			itemSoulS = new ResultSoulItem(tf.FindChild("Soul01"));
			itemSoulA = new ResultSoulItem(tf.FindChild("Soul02"));
			itemSoulB = new ResultSoulItem(tf.FindChild("Soul03"));
		}

		/// <summary>
		/// 결과용 소울 표시기
		/// </summary>
		[System.Serializable]
		public class ResultSoulItem
		{
			// Field
			[SerializeField]
			private GameObject myGameObject;
			[SerializeField]
			private UITexture iconItem;
			[SerializeField]
			private UILabel labelNum;

			private string iconPath;
			private int basisItemCode;
			private int resultSoulCount;

			public ResultSoulItem(Transform tf)
			{
				if (tf == null) {
					return;
				}

				myGameObject = tf.gameObject;
				iconItem = tf.GetComponentInChildren<UITexture>();
				labelNum = tf.GetComponentInChildren<UILabel>();
			}

			// Function

			/// <summary>
			/// 초기화
			/// </summary>
			/// <param name="basisItem">기본 아이템 종류</param>
			public void Init(E_BasisItem basisItem)
			{
				// Without ItemDataManager, neither the item code nor the icon path is stored.
				if (NonCreateSingleton<ItemDataManager>.Instance == null) return;

				basisItemCode = BasisType.GetItemID(basisItem);
				Item item = NonCreateSingleton<ItemDataManager>.Instance.GetItem(basisItemCode);
				if (item == null) {
					Constants.LogError("Soul Item is Null : itemCode = ", basisItemCode);
					return;
				}

				// The icon path is resolved with gender NONE, so one icon serves every character.
				iconPath = item.GetIconPath(BaseJob.E_Gender.NONE);
			}

			/// <summary>
			/// 수량 설정
			/// </summary>
			public void SetSize(int size, bool isZeroShow)
			{
				resultSoulCount = size;
				// An entry is shown when isZeroShow is set or the count is positive; for example,
				// 3 shows as x3. The label and texture are updated only while the entry is
				// visible.
				bool isEnable = isZeroShow || resultSoulCount > 0;
				CustomUtils.SetActive(myGameObject, isEnable);

				if (isEnable) {
					labelNum.text = "x" + resultSoulCount;
					UICustomUtils.SetTexture(iconItem, iconPath, true);
				}
			}

			/// <summary>
			/// 기본 소울이 없는지 여부
			/// </summary>
			public bool IsCheckDoesExistedSoul
			{
				get {
					// Returns true only when this kind will be produced (count not zero) and no
					// item with this code is in the INVEN position.
					if (resultSoulCount == 0) return false;
					if (NonCreateSingleton<InventoryManager>.Instance == null) return false;

					return NonCreateSingleton<InventoryManager>.Instance.GetItem(ItemPos.INVEN, basisItemCode) == null;
				}
			}
		}
	}
}
