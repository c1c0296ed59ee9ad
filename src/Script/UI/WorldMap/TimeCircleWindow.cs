/*
 * Fills a time circle briefing from a quest. SetData stores the quest, reads today's key count and
 * clear state from the world map's CharQuestInfo for the chapter tied to the quest, and sets the
 * key bar and label. For a cleared circle it starts the countDown coroutine instead of showing
 * keys, and it fills the drop slots. onLocalize then writes the texts from the stored quest. The
 * coroutine is started and stopped by name, on each SetData and on hide, so at most one runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Script.Data.DNData;
using Script.Data.Enum;
using Script.Data.Manager;
using Script.Data.Quest;
using Script.UI.Base;
using Script.UI.Common;

namespace Script.UI.WorldMap
{
	/// <summary>
	/// Briefing of a time circle stage: the chapter whose keys open it, the keys gathered today
	/// against the keys needed, the stage story and its drops. A circle cleared today counts down
	/// to the next day.
	/// </summary>
	public class TimeCircleWindow : WindowObject
	{
		private UILabel labelStageName;
		private UILabel labelChapterName;
		private UILabel labelDescription;
		private UILabel labelKey;
		private UIProgressBar progressKey;
		private UILabel labelDropItem;
		/// <summary>
		/// Filled once in init from the DropItems children in their child order; its size caps how
		/// many drops can be shown.
		/// </summary>
		private List<UIItem> dropItemList = new List<UIItem>();

		private QuestData questData;

		public QuestData QuestData
		{
			get { return questData; }
		}

		protected override void init()
		{
			labelStageName = GetUIContainer.Get<UILabel>("LabelStageName");
			labelChapterName = GetUIContainer.Get<UILabel>("LabelChapterName");
			labelDescription = GetUIContainer.Get<UILabel>("LabelDescription");
			labelKey = GetUIContainer.Get<UILabel>("LabelKey");
			progressKey = GetUIContainer.Get<UIProgressBar>("ProgressKey");
			labelDropItem = GetUIContainer.Get<UILabel>("LabelDropItem");

			Transform dropRoot = GetUIContainer.Get<Transform>("DropItems");
			if (dropRoot != null)
			{
				for (int i = 0; i < dropRoot.childCount; i++)
				{
					UIItem item = dropRoot.GetChild(i).GetComponent<UIItem>();
					if (item != null)
						dropItemList.Add(item);
				}
			}
		}

		protected override void destroy()
		{
		}

		protected override void overrideShowWindow(bool show)
		{
			if (show)
			{
				UIManagerSingleton<WorldMapUIManager>.Instance.GetWindow<WorldMapTitleWindow>().TitleName = WorldMapTitleWindow.Title.BattleReady;
			}
			else
			{
				// Stopping by name only matches a coroutine started by name, as in SetData.
				StopCoroutine("countDown");
			}
		}

		protected override void onLocalize()
		{
			UICustomUtils.SetText(labelDropItem, E_LocalizeKey.A242.ToText());

			if (questData == null)
				return;

			UICustomUtils.SetText(labelStageName, questData.QuestName);
			UICustomUtils.SetText(labelDescription, questData.QuestDescription);

			// The chapter comes from a basis table keyed by quest id, and the chapter title's
			// language id from another table keyed by that chapter.
			int chapter = BasisType.TIME_CIRCLE_MAIN_CHAPT.GetInt(questData.quest_id);
			UICustomUtils.SetText(labelChapterName, BasisType.CHAPT_TITLE_LANG_ID.GetInt(chapter).ToLanguageText());
		}

		public void SetData(QuestData data)
		{
			questData = data;
			// Stopped before anything else, so a new stage never keeps the last one's countdown; a
			// null quest returns here and leaves the old texts and drops on screen.
			StopCoroutine("countDown");

			if (questData == null)
				return;

			// The keys come from the main chapter tied to this circle, as on the stage list.
			int chapter = BasisType.TIME_CIRCLE_MAIN_CHAPT.GetInt(questData.quest_id);
			DCharQuestInfo info = UIManagerSingleton<WorldMapUIManager>.Instance.CharQuestInfo;
			int keyCount = info != null ? info.TimeCircleCount(chapter) : 0;
			bool isClear = info != null && info.IsClearTimeCircle(chapter);
			int needCount = BasisType.TIME_CIRCLE_NEED_KEY_COUNT.GetInt(-1);

			// With 3 keys of 5 needed the bar shows 0.6, and 7 of 5 clamps to 1; a need of 0 or
			// less gives 0 and avoids a division by zero.
			if (progressKey != null)
				progressKey.value = needCount > 0 ? Mathf.Clamp01((float)keyCount / needCount) : 0f;

			if (isClear)
			{
				if (progressKey != null)
					progressKey.value = 0f;
				StartCoroutine("countDown");
			}
			else
			{
				UICustomUtils.SetText(labelKey, string.Format("{0}/{1}", keyCount, needCount));
			}

			List<QuestDropCardData> drops = NonCreateSingleton<QuestDataManager>.Instance.GetQuestDropCardDataList(questData.quest_id);
			int dropCount = drops != null ? drops.Count : 0;
			// Drops past the slot count are not shown; slots past the drop count are hidden.
			for (int i = 0; i < dropItemList.Count; i++)
			{
				if (i < dropCount)
				{
					dropItemList[i].SetActive(true);
					dropItemList[i].SetData(drops[i].GetGiftObject());
				}
				else
				{
					dropItemList[i].SetActive(false);
				}
			}

			// Runs last, once questData holds the new stage.
			onLocalize();
		}

		/// <summary>
		/// Time left until the next local midnight, when the circle opens again.
		/// </summary>
		private IEnumerator countDown()
		{
			while (true)
			{
				DateTime now = DateTime.Now;
				// At 22:30:15 this leaves 1:29:45. Hours are not zero-padded, and the span is
				// always under a day, so no days part is lost.
				TimeSpan remain = now.Date.AddDays(1) - now;
				UICustomUtils.SetText(labelKey, string.Format("{0}:{1:00}:{2:00}", remain.Hours, remain.Minutes, remain.Seconds));
				yield return new WaitForSeconds(1.0f);
			}
		}
	}
}
