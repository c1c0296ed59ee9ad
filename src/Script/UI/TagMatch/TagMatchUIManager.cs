/*
 * Owns the seven tag match windows; at init it opens the title and my-info windows and wires their
 * events. Title tab changes swap the rank and reward windows, and both the Ready button and the
 * team select close go through onShowReadyWindow.
 */
using Script.Data.Enum;using Script.UI.Base;
using Script.UI.TagMatch;
using Script.UI.TagMatch.Data;
using UnityEngine;

namespace Script.UI.TagMatch
{
	public class TagMatchUIManager : UIManagerSingleton<TagMatchUIManager>
	{
		TagMatchTitleWindow mTagMatchTitleWindow;
		TagMatchMyInfoWindow mTagMatchMyInfoWindow;
		TagMatchRankWindow mTagMatchRankWindow;
		TagMatchRewardWindow mTagMatchRewardWindow;
		TagMatchReadyWindow mTagMatchReadyWindow;
		TagMatchAssistWindow mTagMatchAssistWindow;
		TagMatchMatchingWindow mTagMatchMatchingWindow;

		protected override void init()
		{
			mTagMatchTitleWindow = GetWindow<TagMatchTitleWindow>();
			mTagMatchMyInfoWindow = GetWindow<TagMatchMyInfoWindow>();
			mTagMatchRankWindow = GetWindow<TagMatchRankWindow>();
			mTagMatchRewardWindow = GetWindow<TagMatchRewardWindow>();
			mTagMatchReadyWindow = GetWindow<TagMatchReadyWindow>();
			mTagMatchAssistWindow = GetWindow<TagMatchAssistWindow>();
			mTagMatchMatchingWindow = GetWindow<TagMatchMatchingWindow>();

			mTagMatchTitleWindow.ShowWindow(true);
			mTagMatchMyInfoWindow.ShowWindow(true);
			mTagMatchTitleWindow.onChangeTab += onChangeTab;

			mTagMatchMyInfoWindow.onClickReadyEvent += onShowReadyWindow;
			mTagMatchReadyWindow.onClickCloseEvent += onShowReadyWindow;
		}
		protected override void destroy()
		{

		}

		protected override void __setVisible(bool visible)
		{
		}

		#region Event
		private void onChangeTab(E_Tab tab)
		{
			if (UIToggle.current.value)
			{
				// Reward shows the reward window and hides the rank window; any other tab shows
				// the rank window for that tab.
				mTagMatchRankWindow.ShowWindow(tab != E_Tab.Reward, tab);
				mTagMatchRewardWindow.ShowWindow(tab == E_Tab.Reward);
			}
		}

		/// <summary>
		/// 팀 선택 화면을 보이거나 숨깁니다.
		/// </summary>
		/// <param name="show"></param>
		private void onShowReadyWindow(bool show)
		{
			// The team select and assist windows are always shown or hidden together.
			mTagMatchReadyWindow.ShowWindow(show);
			mTagMatchAssistWindow.ShowWindow(show);
		}

		#endregion
	}
}
