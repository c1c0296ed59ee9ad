/*
 * Shows the rewards for one league grade in four slots (common, 1st, 2nd, 3rd). Find collects the
 * slots in that order, and SetData splits the rows by their ranking value across them.
 */
using System.Collections.Generic;
using UnityEngine;
using Script.Data.DNData;

namespace Script.UI.League {
	/// <summary>
	/// 리그 보상 캐릭터 등급
	/// </summary>
	public class LeagueRewardGradeInfo : BaseLocalizeLabel {

		[SerializeField]
		private List<LeagueRewardInfo> rewardList;
		
		protected override void Awake ()
		{
			base.Awake ();
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
		}

		protected override void onLocalize() {
		}

		/// <summary>
		/// 보상 리스트 셋팅
		/// </summary>
		/// <param name="list">List.</param>
		public void SetData(List<LeagueRewardData> list) {
			// At least one row with ranking 1 is required, otherwise find[0] throws. The first
			// such row goes alone into the common slot and the next two go into the 1st slot. For
			// rankings 2 and 3, element 0 is skipped and elements 1 and 2 are used, so row order
			// from the database read decides which rows are shown.
			List<LeagueRewardData> find = list.FindAll(a => a.ranking == 1);
			this.rewardList[0].SetData(find[0], null);
			this.rewardList[1].SetData(find.Count > 1 ? find[1] : null, find.Count > 2 ? find[2] : null);

			find = list.FindAll(a => a.ranking == 2);
			this.rewardList[2].SetData(find.Count > 1 ? find[1] : null, find.Count > 2 ? find[2] : null);

			find = list.FindAll(a => a.ranking == 3);
			this.rewardList[3].SetData(find.Count > 1 ? find[1] : null, find.Count > 2 ? find[2] : null);
		}
		
		public override void Find() {
			rewardList = new List<LeagueRewardInfo>();
			// The order in which slots are added fixes indexes 0 to 3, and SetData relies on those
			// indexes.
			rewardList.Add(transform.FindChild("common").GetComponent<LeagueRewardInfo>());
			rewardList.Add(transform.FindChild("1st").GetComponent<LeagueRewardInfo>());
			rewardList.Add(transform.FindChild("2nd").GetComponent<LeagueRewardInfo>());
			rewardList.Add(transform.FindChild("3rd").GetComponent<LeagueRewardInfo>());
		}
	}
}
