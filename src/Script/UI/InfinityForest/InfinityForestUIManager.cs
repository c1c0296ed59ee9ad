/*
 * Owner of the infinity forest tab, info, rank and reward windows. init shows the tab and rank
 * windows and wires the callbacks. Tab changes switch windows, and the rank window's rank and
 * end-time updates are forwarded to the tab and reward windows.
 */
namespace Script.UI.InfinityForest
{
	using System.Security.Cryptography;

	using UnityEngine;
	
	using Script.Data;
	using Script.Data.Enum;
	using Script.Data.Quest;
	using Script.Data.Manager;
	using Script.GameSystem.Manager;
	using Script.UI.Common;
	using Script.UI.Base;
	using Script.UI.Town;
	using Script.UI.Control;
	using Script.UI.InfinityForest.Data;
	
	public class InfinityForestUIManager : UIManagerSingleton<InfinityForestUIManager>
	{
		InfinityForestTabWindow tabWindow;
		InfinityForestInfoWindow infoWindow;
		InfinityForestRankWindow rankWindow;
		InfinityForestRewardWindow rewardWindow;

		protected override void init()
		{
			tabWindow = GetWindow<InfinityForestTabWindow>();
			infoWindow = GetWindow<InfinityForestInfoWindow>();
			rankWindow = GetWindow<InfinityForestRankWindow>();
			rewardWindow = GetWindow<InfinityForestRewardWindow>();

			tabWindow.ShowWindow();
			rankWindow.ShowWindow();

			tabWindow.OnChangeTab = onChangeTab;
			rankWindow.onUpdateRank = onUpdateRank;
			rankWindow.onUpdateEndTime = onUpdateEndTime;
		}

		protected override void destroy()
		{

		}

		protected override void __setVisible(bool visible)
		{

		}

		/// <summary>
		/// Shows only the window matching the tab and hides the other two; choosing Rank, for
		/// example, shows rankWindow and hides infoWindow and rewardWindow.
		/// </summary>
		void onChangeTab(E_Tab tab)
		{	
			infoWindow.ShowWindow(tab == E_Tab.Info);
			rankWindow.ShowWindow(tab == E_Tab.Rank);
			rewardWindow.ShowWindow(tab == E_Tab.Reward);
		}

		void onUpdateRank(int rank, int maxScore, short maxWave)
		{
			tabWindow.SetData(rank, maxScore, maxWave);
		}

		void onUpdateEndTime(long endDT)
		{
			rewardWindow.SetEndTime(endDT);
		}
	}
}
