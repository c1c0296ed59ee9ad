/*
 * Shows up to two reward entries in a UIGrid. Each non-null row becomes a DGiftObject in its slot,
 * and a null row hides that slot.
 */
using UnityEngine;
using Script.Data.DNData;
using Script.UI.Common;

namespace Script.UI.League {
	/// <summary>
	/// 리그 보상 정보
	/// </summary>
	public class LeagueRewardInfo : FindComponent {
		
		[SerializeField]
		private LeagueReward item1;

		[SerializeField]
		private LeagueReward item2;

		private GameObject myGameObject;
		
		private UIGrid grid;

		/// <summary>
		/// Caches the UIGrid that SetData uses, so Awake must run before SetData.
		/// </summary>
		private void Awake() {
			myGameObject = gameObject;
			grid = GetComponent<UIGrid>();
		}
		
		/// <summary>
		/// 보상 정보 셋팅
		/// </summary>
		/// <param name="data1">Data1.</param>
		/// <param name="data2">Data2.</param>
		public void SetData(LeagueRewardData data1, LeagueRewardData data2) {
			if(data1 != null) {
				item1.SetData(new DGiftObject(false, data1.gift_type, data1.gift, data1.gift_option, data1.item_count));
			} else {
				item1.SetActive(false);
			}
			if(data2 != null) {
				item2.SetData(new DGiftObject(false, data2.gift_type, data2.gift, data2.gift_option, data2.item_count));
			} else {
				item2.SetActive(false);
			}
			// Repositions the grid after slots are hidden so the remaining entries close up.
			grid.Reposition();
		}
		
		public override void Find() {
			this.FindField<LeagueReward>();
		}
	}
}
