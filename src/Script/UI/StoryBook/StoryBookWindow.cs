/*
 * Frames the story book screen: a close button that destroys the whole StoryBookUIManager UI and a
 * row of title tabs whose changes are handed on through onChangeTab.
 */
using System;
using Script.Data;
using Script.Data.Enum;
using Script.Data.Manager;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.StoryBook;
using Script.UI.StoryBook.Data;
using UnityEngine;

namespace Script.UI.StoryBook
{
	public class StoryBookWindow : WindowObject
	{
		TabHelper<E_TitleTab> titleTabHelper;

		protected override void init()
		{
			EventDelegate.Add(GetUIContainer.Get<UIButtonHelper>("btnClose").onClick, () =>
			{
				UIManagerSingleton<StoryBookUIManager>.DestroyUI();
			});

			titleTabHelper = new TabHelper<E_TitleTab>(GetUIContainer.Get<Transform>("Tab").gameObject);
			titleTabHelper.FindChildsInToggleHelper();
		}

		/// <summary>
		/// Reads and writes the tab helper's delegate directly, so assigning replaces any earlier
		/// handler while += adds one.
		/// </summary>
		public Action<E_TitleTab> onChangeTab
		{
			get => titleTabHelper.onChangedTab;
			set => titleTabHelper.onChangedTab = value;
		}

		protected override void destroy()
		{

		}

		protected override void overrideShowWindow(bool show)
		{

		}

		protected override void onLocalize()
		{
			// Tabs whose index is at or past the story count are deactivated; tab 0 then gets its
			// own event label in place of the numbered one.
			int maxStoryCount = NonCreateSingleton<StoryBookDataManager>.Instance.GetStoryCount();
			for (E_TitleTab i = E_TitleTab.Tab00; i <= E_TitleTab.Tab08; i++)
			{
				var toggle = titleTabHelper.GetToggle(i);
				toggle.DefaultText = LocalUtil.ToText(E_LocalizeKey.A1137, (int)i);
				toggle.ToggleedText = LocalUtil.ToText(E_LocalizeKey.A1137, (int)i);

				toggle.SetActive((int)i < maxStoryCount);
			}
			//toggle[0] is event story
			var eventToggle = titleTabHelper.GetToggle(E_TitleTab.Tab00);
			eventToggle.DefaultText = LocalUtil.ToText(E_LocalizeKey.A1136);
			eventToggle.ToggleedText = LocalUtil.ToText(E_LocalizeKey.A1136);
		}

	}
}
