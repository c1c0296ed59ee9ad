/*
 * Shows the league introduction tab. The tab only holds static text: a title, a description, the
 * grade names from LeagueGradeUtil, and the league point rules, all written in onLocalize.
 */
using UnityEngine;
using Script.UI.Base;
using Script.Data.Enum;
using Script.UI.Common;
using Script.Data.DNData;
using Sfs2X.Entities.Data;

namespace Script.UI.League {
	/// <summary>
	/// 리그 소개 탭 윈도우
	/// </summary>
	public class LeagueIntroWindow : WindowObject {

		protected override void init ()
		{
		}
		
		protected override void destroy ()
		{
		}
		
		protected override void overrideShowWindow (bool show)
		{
		}

		protected override void onLocalize() {
			GetUIContainer.Get<UILabel>("labelUIName").text = LocalUtil.ToText(E_LocalizeKey.A889);
			GetUIContainer.Get<UILabel>("labelLeagueKind").text = LocalUtil.ToText(E_LocalizeKey.A890);
			GetUIContainer.Get<UILabel>("labelDesription1").text = LocalUtil.ToText(E_LocalizeKey.A1094);
			GetUIContainer.Get<UILabel>("labelBeginner").text = LeagueGradeUtil.LeageGradeName(E_LeagueGradeType.Beginner);
			GetUIContainer.Get<UILabel>("labelBronze").text = LeagueGradeUtil.LeageGradeName(E_LeagueGradeType.Bronze);
			GetUIContainer.Get<UILabel>("labelSilver").text = LeagueGradeUtil.LeageGradeName(E_LeagueGradeType.Silver);
			GetUIContainer.Get<UILabel>("labelGold").text = LeagueGradeUtil.LeageGradeName(E_LeagueGradeType.Gold);
			GetUIContainer.Get<UILabel>("labelMaster").text = LeagueGradeUtil.LeageGradeName(E_LeagueGradeType.Master);
			GetUIContainer.Get<UILabel>("labelLeaguePointRule").text = LocalUtil.ToText(E_LocalizeKey.A892);
			GetUIContainer.Get<UILabel>("labelDesription2").text = LocalUtil.ToText(E_LocalizeKey.A893);
			// Each rule label passes a fixed pair of numbers into its localized format string, so
			// changing these values changes the displayed rule text without changing any game
			// logic.
			GetUIContainer.Get<UILabel>("labelAttackSuccess1").text = LocalUtil.ToText(E_LocalizeKey.A894, 9, -5);
			GetUIContainer.Get<UILabel>("labelAttackFail1").text = LocalUtil.ToText(E_LocalizeKey.A895, 0, 3);
			GetUIContainer.Get<UILabel>("labelDefenseSuccess1").text = LocalUtil.ToText(E_LocalizeKey.A896, 3, 0);
			GetUIContainer.Get<UILabel>("labelDefenseFail1").text = LocalUtil.ToText(E_LocalizeKey.A897, -5, 9);
		}
	}
}
