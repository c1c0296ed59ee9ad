/*
 * Guild daily login check window. init caches the labels, the current reward item and an
 * Item/LabelCount pair for each child of "rewards", then wires the reward, login check and close
 * buttons and fills the view through SetData. SetData places each upcoming reward marker along a
 * 508-unit track at a random day count and labels it with that count.
 */
using System.Collections.Generic;
using UnityEngine;
using Script.UI.Common;
using Script.Data.Enum;
using Script.UI.Base;

namespace Script.UI.Guild{
    public class GuildLoginCheckWindow : WindowObject {
        UILabel labelUIName, labelReward, labelDescription1, labelDailyCheck;
		UILabel labelDescription2;
		UIItem rewardItem;
		/// <summary>
		/// nextRewardList and nextCountList are filled together in child order, so the same index
		/// refers to one reward's item and its count label.
		/// </summary>
		List<UIItem> nextRewardList = new List<UIItem>();
		List<UILabel> nextCountList = new List<UILabel>();
		UIButtonHelper btnReward, btnLoginCheck;
		UIProgressBar progressBar;

        protected override void init()
        {
			labelUIName 		= GetUIContainer.Get<UILabel>("labelUIName");
			labelReward			= GetUIContainer.Get<UILabel>("labelReward");
			labelDailyCheck		= GetUIContainer.Get<UILabel>("labelDailyCheck");
			labelDescription1	= GetUIContainer.Get<UILabel>("labelDescription1");
			labelDescription2	= GetUIContainer.Get<UILabel>("labelDescription2");

			rewardItem			= GetUIContainer.Get<UIItem>("rewardItem");

			Transform tfRewards	= GetUIContainer.Get<Transform>("rewards");
			for (int i = 0; i < tfRewards.childCount; i++) {
				// Each child of "rewards" needs children named Item and LabelCount. FindChild
				// returns null for a missing one, and the GetComponent call then throws.
				nextRewardList.Add(tfRewards.GetChild(i).FindChild("Item").GetComponent<UIItem>());
				nextCountList.Add(tfRewards.GetChild(i).FindChild("LabelCount").GetComponent<UILabel>());
			}

			progressBar			= GetUIContainer.Get<UIProgressBar>("progressBar");

			btnReward			= GetUIContainer.Get<UIButtonHelper>("btnReward");
			btnLoginCheck		= GetUIContainer.Get<UIButtonHelper>("btnLoginCheck");

			EventDelegate.Add(btnReward.onClick, onClickReward);
			EventDelegate.Add(btnLoginCheck.onClick, onClickLoginCheck);
			EventDelegate.Add(GetUIContainer.Get<UIButton>("btnClose").onClick, OnClildWindowClose);

			// SetData runs once here at init, not on each show.
			SetData();
		}

		void OnClildWindowClose()
		{
			_playEffect(E_SoundPath.BtnBack01);
			GuildLoginCheckUIManager.DestroyUI();
		}

        protected override void destroy()
        {
			
        }

        protected override void overrideShowWindow(bool show)
        {

        }

        protected override void onLocalize()
        {
			labelUIName.text		= LocalUtil.ToText(E_LocalizeKey.A584);
			labelReward.text		= LocalUtil.ToText(E_LocalizeKey.A1209);
			btnReward.ButtonText	= LocalUtil.ToText(E_LocalizeKey.A615);
			btnLoginCheck.ButtonText	= LocalUtil.ToText(E_LocalizeKey.A584);

			labelDescription2.text	= LocalUtil.ToText(E_LocalizeKey.A1210);
        }

		public void SetData(){
			foreach (UIItem nextRewardItem in nextRewardList) {
				const int maxVal	= 30;
				int randomVal		= Random.Range(1, maxVal);
				// This moves the item's parent, so the whole marker slides. randomVal is 1 to 29
				// because the int Range excludes maxVal. With integer math, 15 gives x = 508 * 15
				// / 30 = 254, and 29 gives at most 491.
				nextRewardItem.transform.parent.localPosition	= new Vector3(508 * randomVal / maxVal, 0, 0);

				// IndexOf recovers the loop position so the matching count label can be reached.
				nextCountList[nextRewardList.IndexOf(nextRewardItem)].text = randomVal.ToString();
			}

			labelDescription1.text	= LocalUtil.ToText(E_LocalizeKey.A1211);
			labelDailyCheck.text	= LocalUtil.ToText(E_LocalizeKey.A1212);
		}
		#region Event Listener

		void onClickReward(){

		}

		void onClickLoginCheck(){

		}
		#endregion
	}
}
