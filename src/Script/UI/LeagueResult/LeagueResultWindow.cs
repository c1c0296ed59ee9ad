/*
 * Shows the outcome of a league match: init looks up the named labels and sprites once and wires
 * the close button to destroy the whole league result UI. SetData then fills the title, gained
 * points, gold and ribbons from the result type, and the icon, name and colours from the league
 * grade; onLocalize sets the fixed captions. Win is the only result type with its own title,
 * ribbons and point value; every other type shares the A852 title, "Ribbon2" and 0.
 */
using UnityEngine;


using Script.Data.Enum;
using Script.UI;
using Script.UI.Common;
using Script.UI.Base;


namespace Script.UI.LeagueResult
{
	public class LeagueResultWindow : WindowObject
	{
		UILabel labelUIName;
		UILabel labelGetpointValue;
		UILabel labelTotalPointValue;
		UILabel labelGetGold;
		UILabel labelLeagueName;
		UISprite leagueIcon;
		UISprite ribbonLeft;
		UISprite ribbonRight;

		protected override void init ()
		{
			// Widgets are found by name in the window's container, so these names must match the
			// ones there.
			labelUIName = GetUIContainer.Get<UILabel>("LabelUIName");
			labelGetpointValue = GetUIContainer.Get<UILabel>("LabelGetPointValue");
			labelTotalPointValue = GetUIContainer.Get<UILabel>("LabelTotalPointValue");
			labelGetGold = GetUIContainer.Get<UILabel>("LabelGetGold");

			labelLeagueName = GetUIContainer.Get<UILabel>("LabelLeagueName");
			leagueIcon = GetUIContainer.Get<UISprite>("Icon");
			ribbonLeft = GetUIContainer.Get<UISprite>("ribbonLeft");
			ribbonRight = GetUIContainer.Get<UISprite>("ribbonRight");

			UIButton btnClose = GetUIContainer.Get<UIButton>("BtnClose");
			
			// Closing tears down the whole UI through the manager rather than hiding this window.
			EventDelegate.Add(btnClose.onClick, delegate { 
				LeagueResultUIManager.DestroyUI();
			});
		}
		
		protected override void destroy ()
		{
			
		}

		protected override void overrideShowWindow(bool show) { }

		protected override void onLocalize ()
		{
			// Caption labels are looked up on each call instead of being kept in fields.
			GetUIContainer.Get<UILabel>("LabelGetPoint").text = LocalUtil.ToText(E_LocalizeKey.A848);
			GetUIContainer.Get<UILabel>("LabelTotalPoint").text = LocalUtil.ToText(E_LocalizeKey.A849);
			GetUIContainer.Get<UILabel>("LabelResult").text = LocalUtil.ToText(E_LocalizeKey.A850);
		}

		public void SetData(LeagueResultUIManager.E_LeagueResult resultType, int totalPoint, int getGold, E_LeagueGradeType leagueGrade)
		{
			labelUIName.text = ((resultType == LeagueResultUIManager.E_LeagueResult.Win) ? LocalUtil.ToText(E_LocalizeKey.A851) : LocalUtil.ToText(E_LocalizeKey.A852));
			// Gained points come only from the result type: 9 for Win, 0 otherwise, while the
			// total is passed in.
			labelGetpointValue.text = ((resultType == LeagueResultUIManager.E_LeagueResult.Win) ? 9 : 0).ToString();
			labelTotalPointValue.text = totalPoint.ToString();
			labelGetGold.text = getGold.ToString();

			ribbonLeft.spriteName = (resultType == LeagueResultUIManager.E_LeagueResult.Win)? "Ribbon" : "Ribbon2";
			ribbonRight.spriteName = (resultType == LeagueResultUIManager.E_LeagueResult.Win)? "Ribbon" : "Ribbon2";

			// Uses the big icon variant, resized to its sprite's native size.
			leagueIcon.spriteName = LeagueGradeUtil.LeagueGradeBigIconToString(leagueGrade);
			UICustomUtils.MakePixelPerfect(leagueIcon);

			labelLeagueName.text = LeagueGradeUtil.LeageGradeName(leagueGrade);
			labelLeagueName.gradientTop = LeagueGradeUtil.LeagueGradeGradientTopToColor(leagueGrade);
			labelLeagueName.gradientBottom = LeagueGradeUtil.LeagueGradeGradientBottomToColor(leagueGrade);
		}
	}
}
