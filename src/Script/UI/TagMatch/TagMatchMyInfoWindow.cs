/*
 * Shows the player's tag match rank, score, win reward count and the battle points needed to
 * start, and raises onClickReadyEvent when Ready is pressed. TagMatchUIManager shows this window
 * at init and routes that event to open the team select window.
 */
using Script.Data.Enum;
using Script.Data.Manager;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.TagMatch.Data;
using UnityEngine;

namespace Script.UI.TagMatch
{
	public class TagMatchMyInfoWindow : WindowObject
	{
		UILabel labelRank;
		UILabel labelScore;
		UILabel labelWinValue;
		UILabel labelLoseValue;
		UILabel labelRewardValue;
		UIButtonHelper btnReady;
		/// <summary>
		/// Battle points shown on the Ready button and checked on click; 0 until
		/// UpdateNeedBattlePoint is called.
		/// </summary>
		int needBP;

		public System.Action<bool> onClickReadyEvent;

		protected override void init()
		{
			labelRank = GetUIContainer.Get<UILabel>("labelRank");
			labelScore = GetUIContainer.Get<UILabel>("labelScore");
			labelWinValue= GetUIContainer.Get<UILabel>("labelWinValue");
			labelLoseValue= GetUIContainer.Get<UILabel>("labelLoseValue");
			labelRewardValue = GetUIContainer.Get<UILabel>("labelRewardValue");
			btnReady = GetUIContainer.Get<UIButtonHelper>("btnReady");
			EventDelegate.Add(btnReady.onClick, onClickReady);
		}

		protected override void destroy()
		{

		}

		protected override void overrideShowWindow(bool show)
		{
		}

		protected override void onLocalize()
		{
			GetUIContainer.Get<UILabel>("labelUIName").text = LocalUtil.ToText(E_LocalizeKey.A1149);
			GetUIContainer.Get<UILabel>("labelMyVs").text = LocalUtil.ToText(E_LocalizeKey.A1150);
			GetUIContainer.Get<UILabel>("labelWinReward").text = LocalUtil.ToText(E_LocalizeKey.A1151);
		}

		/// <summary>
		/// 내 리그내 등수 변경
		/// </summary>
		/// <param name="rank"></param>
		private void UpdateRank(int rank, int allCount)
		{
			// Floating-point ratio of rank to allCount, e.g. 5 / 100 gives 0.05; allCount 0 gives 0.
			labelRank.text = LocalUtil.ToText(E_LocalizeKey.A1152, rank, allCount > 0 ? (float)rank / allCount : 0f);
		}

		/// <summary>
		/// 내 점수 변경
		/// </summary>
		/// <param name="score"></param>
		private void UpdateeScore(int score)
		{
			labelScore.text = LocalUtil.ToText(E_LocalizeKey.A1153, score);
		}

		/// <summary>
		/// 승리시 보상 획득량 변경
		/// </summary>
		/// <param name="count"></param>
		/// <param name="max"></param>
		private void UpdateRewardValue(int count ,int max)
		{
			// The bracketed hex prefix is NGUI colour markup applied to the whole "count/max"
			// text, e.g. 3/5.
			labelRewardValue.text = $"[c7a10a]{count}/{max}";
		}

		private void UpdateNeedBattlePoint(int point)
		{
			needBP = point;
			btnReady.ButtonText = point.ToString();
		}

		private void onClickReady()
		{
			_playEffect(E_SoundPath.BtnSelect01);

			// Stops when CustomUtils.BPCheck rejects needBP, so the ready event is raised only
			// when that check passes.
			if(!CustomUtils.BPCheck(needBP)) { return; }

			// Passes true, so the subscribed manager shows the team select and assist windows.
			CustomUtils.Execute(onClickReadyEvent, true);

		}
	}
}
