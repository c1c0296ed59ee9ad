/*
 * Ranking list window backed by a wrap content of TagMatchRankBar rows over LeagueCharacterInfo
 * data. TagMatchUIManager opens it through ShowWindow(show, tab), which remembers the active
 * ranking tab.
 */
using Script.Data.Enum;using Script.Data.Manager;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.MailBox.Data;
using Script.UI.TagMatch.Data;
using UnityEngine;

namespace Script.UI.TagMatch
{
	public class TagMatchRankWindow : WindowObject
	{
		E_Tab tab;
		UIWrapContentTwoHelper<TagMatchRankBar, LeagueCharacterInfo> wrapContent;
		protected override void init()
		{
			wrapContent = new UIWrapContentTwoHelper<TagMatchRankBar, LeagueCharacterInfo>(GetUIContainer.Get<UIWrapContentAdvancedTwo>("wrapcontent"));
		}

		protected override void destroy()
		{

		}

		protected override void overrideShowWindow(bool show)
		{

		}

		protected override void onLocalize()
		{
			GetUIContainer.Get<UILabel>("labelUIName").text = LocalUtil.ToText(E_LocalizeKey.A1154);
			// The description label is cleared each time the window is localized.
			GetUIContainer.Get<UILabel>("labelDescrption").text = string.Empty;
		}

		public void ShowWindow(bool show, E_Tab tab)
		{
			// The tab is stored before the base ShowWindow runs.
			this.tab = tab;
			switch (tab)
			{
				case E_Tab.AllRank:
					break;
				case E_Tab.LineRank:
					break;
			}
			ShowWindow(show);
		}


	}
}
