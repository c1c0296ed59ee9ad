/*
 * Switches between the league tabs. A TabHelper built from the BasicTab object reports tab
 * changes, and onChangeTab shows the matching window of the three (home, intro, reward) through
 * LeagueUIManager while hiding the other two.
 */
using Script.UI.Base;
using Script.Data.Enum;
using Script.UI.Common;
using UnityEngine;

namespace Script.UI.League {
	/// <summary>
	/// 리그 탭 윈도우
	/// </summary>
	public class LeagueTabWindow : WindowObject {
	
		private TabHelper<E_LeagueTab> tabHelper = null;

		protected override void init ()
		{
			tabHelper = new TabHelper<E_LeagueTab>(GetUIContainer.Get<Transform>("BasicTab").gameObject);
			tabHelper.FindChildsInToggleHelper();
			// The handler is subscribed once in init. The toggle children must be found first,
			// because onLocalize looks up toggles by tab value.
			tabHelper.onChangedTab += onChangeTab;
		}
		
		protected override void destroy ()
		{
		}
		
		protected override void overrideShowWindow (bool show)
		{
		}

		protected override void onLocalize() {
			tabHelper.GetToggle(E_LeagueTab.Home).DefaultText = LocalUtil.ToText(E_LocalizeKey.A866);
			tabHelper.GetToggle(E_LeagueTab.Intro).DefaultText = LocalUtil.ToText(E_LocalizeKey.A867);
			tabHelper.GetToggle(E_LeagueTab.Reward).DefaultText = LocalUtil.ToText(E_LocalizeKey.A615);
		}

		/// <summary>
		/// 탭 변경시
		/// </summary>
		/// <param name="tab">Tab.</param>
		private void onChangeTab(E_LeagueTab tab) {
			// Each case sets all three windows explicitly, so exactly one stays visible. Showing
			// the home window again also triggers its LEAGUE_TABLE request. Tab values without a
			// case leave visibility unchanged.
			switch(tab) {
			case E_LeagueTab.Home:
				UIManagerSingleton<LeagueUIManager>.Instance.GetWindow<LeagueHomeWindow>().ShowWindow(true);
				UIManagerSingleton<LeagueUIManager>.Instance.GetWindow<LeagueIntroWindow>().ShowWindow(false);
				UIManagerSingleton<LeagueUIManager>.Instance.GetWindow<LeagueRewardWindow>().ShowWindow(false);
				break;
			case E_LeagueTab.Intro:
				UIManagerSingleton<LeagueUIManager>.Instance.GetWindow<LeagueHomeWindow>().ShowWindow(false);
				UIManagerSingleton<LeagueUIManager>.Instance.GetWindow<LeagueIntroWindow>().ShowWindow(true);
				UIManagerSingleton<LeagueUIManager>.Instance.GetWindow<LeagueRewardWindow>().ShowWindow(false);
				break;
			case E_LeagueTab.Reward:
				UIManagerSingleton<LeagueUIManager>.Instance.GetWindow<LeagueHomeWindow>().ShowWindow(false);
				UIManagerSingleton<LeagueUIManager>.Instance.GetWindow<LeagueIntroWindow>().ShowWindow(false);
				UIManagerSingleton<LeagueUIManager>.Instance.GetWindow<LeagueRewardWindow>().ShowWindow(true);
				break;
			}
		}
	}
}
