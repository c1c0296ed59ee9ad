/*
 * Guild list window shared by the Recommend, Rank and Join tabs. ShowWindow(tab) records the tab,
 * then Init adjusts the scroll panel and search row, and onLocalize sets the title and description
 * for that tab. Passing the Create tab hides this window, though nowTab, Init and onLocalize still
 * run.
 */
using UnityEngine;
using Script.UI.Common;
using Script.UI.Base;
using Script.Data.Enum;
using Script.UI.Guild.Data;

namespace Script.UI.Guild{
public class GuildListWindow : WindowObject {
	UILabel labelUIName, labelDescription;
	UIInput inputGuildName;
	GameObject goSearch;
	UIButtonHelper btnSearch;
	UIPanel scrollPanel;

	/// <summary>
	/// Holds the current tab, which Init and onLocalize both read, so it must be set before either
	/// of them runs.
	/// </summary>
	E_GuildCreateTab nowTab;

	
	protected override void init()
	{
		labelUIName 		= GetUIContainer.Get<UILabel>("labelUIName");
		labelDescription	= GetUIContainer.Get<UILabel>("labelDescription");
		goSearch			= GetUIContainer.Get<Transform>("search").gameObject;
		inputGuildName		= GetUIContainer.Get<UIInput>("inputGuildName");
		btnSearch			= GetUIContainer.Get<UIButtonHelper>("btnSearch");
		scrollPanel			= GetUIContainer.Get<UIPanel>("scrollPanel");

		EventDelegate.Add(btnSearch.onClick, onClickSearch);
	}
	
	protected override void destroy()
	{

	}

	protected override void overrideShowWindow(bool show)
	{

	}

	protected override void onLocalize()
	{
		switch (nowTab)
		{
		case E_GuildCreateTab.Recommend:
			labelUIName.text			= LocalUtil.ToText(E_LocalizeKey.A1192);
			labelDescription.text		= LocalUtil.ToText(E_LocalizeKey.A1193);
			break;
		case E_GuildCreateTab.Rank:
			labelUIName.text			= LocalUtil.ToText(E_LocalizeKey.A1194);
			labelDescription.text		= LocalUtil.ToText(E_LocalizeKey.A1195);
			break;
		case E_GuildCreateTab.Join:
			labelUIName.text			= LocalUtil.ToText(E_LocalizeKey.A1196);
			labelDescription.text		= LocalUtil.ToText(E_LocalizeKey.A1197);
			break;
		}
	}

	public void ShowWindow(E_GuildCreateTab tab)
	{
		ShowWindow(tab != E_GuildCreateTab.Create);

		nowTab = tab;

		Init();
		// onLocalize is called again after nowTab changes so the labels match the new tab. With
		// Create no case matches, and the labels keep their old text.
		onLocalize();
	}

	void Init()
	{
		// Join hides the search row and uses a top offset of -75, while every other tab shows the
		// row and uses -160.
		int topOffset				= nowTab == E_GuildCreateTab.Join ? -75 : -160;
		scrollPanel.topAnchor.Set(1f, topOffset);

		goSearch.SetActive(nowTab != E_GuildCreateTab.Join);
	}

	#region EventListiner

	void onClickSearch(){

	}

	#endregion
}
}
