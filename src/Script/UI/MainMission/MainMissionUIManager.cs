/*
 * Shows the quest manager's current main mission: its name, description, progress, up to four
 * rewards and a claim button. It draws the mission once at init and again on each update event,
 * and it unsubscribes from that event on destroy. updateMission turns a null info into blank text,
 * an empty bar, hidden rewards and a disabled button. The claim button disables itself and asks
 * the quest manager to send the claim. The next mission arrives through the same event.
 */
using System.Collections.Generic;
using UnityEngine;

using Script.Data.Enum;
using Script.Data.MainMission;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;

namespace Script.UI.MainMission
{
	/// <summary>
	/// The current main mission: what to do, how far the player is, the rewards, and the button
	/// that claims them once the mission is done. The quest manager sends the claim and reports
	/// the next mission, which this screen then shows.
	/// </summary>
	public class MainMissionUIManager : UIManagerSingleton<MainMissionUIManager>
	{
		private UILabel labelName;
		private UILabel labelDescription;
		private UILabel labelProgress;
		private UIProgressBar progressBar;
		private UIButtonHelper btnReward;
		/// <summary>
		/// Reward slots are the UIItem children of "Rewards", kept in child order; children without
		/// a UIItem are skipped.
		/// </summary>
		private readonly List<UIItem> rewardList = new List<UIItem>();

		protected override void init()
		{
			labelName = GetUIContainer.Get<UILabel>("LabelName");
			labelDescription = GetUIContainer.Get<UILabel>("LabelDescription");
			labelProgress = GetUIContainer.Get<UILabel>("LabelProgress");
			progressBar = GetUIContainer.Get<UIProgressBar>("ProgressBar");
			btnReward = GetUIContainer.Get<UIButtonHelper>("BtnReward");

			Transform rewards = GetUIContainer.Get<Transform>("Rewards");
			if (rewards != null)
			{
				for (int i = 0; i < rewards.childCount; i++)
				{
					UIItem item = rewards.GetChild(i).GetComponent<UIItem>();
					if (item != null)
						rewardList.Add(item);
				}
			}

			UIButton btnClose = GetUIContainer.Get<UIButton>("BtnClose");
			if (btnClose != null)
			{
				EventDelegate.Add(btnClose.onClick, () =>
				{
					SoundManager.Instance.PlayEffect(E_SoundPath.BtnBack01);
					DestroyUI();
				});
			}
			if (btnReward != null)
			{
				btnReward.LocalKey = E_LocalizeKey.A523;
				EventDelegate.Add(btnReward.onClick, onClickedBtnReward);
			}

			if (NonCreateSingleton<QuestManager>.Instance != null)
			{
				// Without this subscription a claimed mission would stay on screen. The handler is
				// removed again in destroy.
				NonCreateSingleton<QuestManager>.Instance.onUpdateMainMissionInfo += updateMission;
				updateMission(NonCreateSingleton<QuestManager>.Instance.mMainMissionInfo);
			}
			else
			{
				updateMission(null);
			}
		}

		protected override void destroy()
		{
			if (NonCreateSingleton<QuestManager>.Instance != null)
				NonCreateSingleton<QuestManager>.Instance.onUpdateMainMissionInfo -= updateMission;
		}

		protected override void __setVisible(bool visible)
		{
		}

		private void updateMission(MainMissionInfo info)
		{
			MainMissionData data = info != null ? info.mMissionData : null;

			UICustomUtils.SetText(labelName, data != null ? data.Name : string.Empty);
			UICustomUtils.SetText(labelDescription, data != null ? data.Description : string.Empty);

			// A stage mission's comp is the stage's quest id: it is done once, so its goal is 1.
			bool isStage = data != null && (data.main_mission_type == E_MainMissionType.STAGE_CLEAR || data.main_mission_type == E_MainMissionType.STAGE_CLEAR_EASY || data.main_mission_type == E_MainMissionType.STAGE_CLEAR_HARD);
			// Example: a mission with comp 5 has a goal of 5, a stage mission has a goal of 1, and
			// no data gives 0, which hides the progress text.
			int goal = data == null ? 0 : isStage ? 1 : data.main_mission_comp;
			int progress = info != null ? info.Progress : 0;
			bool isDone = info != null && info.CompleteType == E_CompleteType.StandByReward;
			// A finished mission shows as full whatever the count says.
			if (isDone && goal > 0)
				progress = goal;
			// Min and Clamp01 keep overshoot in range: progress 7 against goal 5 shows "5/5" with
			// a full bar.
			UICustomUtils.SetText(labelProgress, goal > 0 ? string.Format("{0}/{1}", Mathf.Min(progress, goal), goal) : string.Empty);
			if (progressBar != null)
				progressBar.value = goal > 0 ? Mathf.Clamp01((float)progress / goal) : 0f;

			DGiftObject[] gifts = data != null
				? new DGiftObject[] { data.giftObject1, data.giftObject2, data.giftObject3, data.giftObject4 }
				: new DGiftObject[0];
			int slot = 0;
			// Non-empty gifts are packed to the front: if only the second and fourth columns hold
			// gifts, they fill slots 0 and 1. Gifts beyond the slot count are dropped.
			for (int i = 0; i < gifts.Length && slot < rewardList.Count; i++)
			{
				// Empty reward columns hold no gift.
				if (gifts[i] == null || gifts[i].gift_type == 0)
					continue;
				rewardList[slot].SetActive(true);
				rewardList[slot].SetData(gifts[i]);
				slot++;
			}
			// The remaining slots are hidden so rewards from the previous mission do not linger.
			for (; slot < rewardList.Count; slot++)
				rewardList[slot].SetActive(false);

			if (btnReward != null)
				btnReward.isEnabled = isDone;
		}

		private void onClickedBtnReward()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);

			QuestManager questManager = NonCreateSingleton<QuestManager>.Instance;
			// The claim is checked against the manager's state, not just the button state.
			if (questManager == null || questManager.mMainMissionInfo == null)
				return;
			if (questManager.mMainMissionInfo.CompleteType != E_CompleteType.StandByReward)
				return;

			// The button stays disabled until updateMission sees a mission waiting for its reward
			// again, which blocks a second claim.
			if (btnReward != null)
				btnReward.isEnabled = false;
			questManager.SendMainMissionReward();
		}
	}
}
