/*
 * Holds a range label, a reward grid and the UIItem under each grid child. Find fills these by
 * child name and child order, and Awake turns off each item's count icon.
 */
using UnityEngine;
using Script.UI.Common;
using System.Collections.Generic;

public class InfinityForestRewardInfo : FindComponent {
	public UILabel LabelRange;
	public UIGrid Grid;
	public List<UIItem> RewardList;

	// Use this for initialization
	void Awake() {
		for (int i = 0; i < RewardList.Count; i++){
			RewardList[i].viewCountIcon = false;
		}
	}

	public override void Find()
	{
		LabelRange = this.FindByName<UILabel>("LabelRange");
		Grid = this.FindByName<UIGrid>("RewardGrid");
		Transform tran = Grid.transform;
		RewardList = new List<UIItem>();
		for (int i = 0; i < tran.childCount; i++) {
			RewardList.Add(tran.GetChild(i).GetComponent<UIItem>());
		}
	}
}
