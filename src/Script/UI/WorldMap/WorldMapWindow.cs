/*
 * Draws the world map's chapter and content entries from the open and cleared quest ID lists,
 * shows the hard-mode background and displays the daily dungeon end time. init hooks it to
 * WorldMapUIManager's mode callbacks and requests daily quest info. SetQuestInfo supplies the
 * lists, and later mode changes redraw the chapters from the stored lists.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.Data.Quest;
using Script.UI.InfinityForest;
using Script.UI.Town;
using Sfs2X.Entities.Data;
using UniRx;
using Script.UI.Chat;
using Script.UI.Guild;
using Multi.Object;
using Script.UI.StageResult;

namespace Script.UI.WorldMap
{
	public class WorldMapWindow : WindowObject
	{
		List<ChapterSimpleInfo> chapterInfoList;
		List<ContentSimpleInfo> contentInfoList;

		public List<ChapterSimpleInfo> GetChapterInfoList
		{
			get
			{
				return this.chapterInfoList;
			}
		}

		public List<ContentSimpleInfo> GetContentInfoList
		{
			get
			{
				return this.contentInfoList;
			}
		}

        /// <summary>
        /// Both stay null until SetQuestInfo runs; a null openList tells the mode-change handler
        /// that nothing is loaded yet.
        /// </summary>
        public List<Int32> openList { get; private set; }
        public List<Int32> clearList { get; private set; }

        GameObject backgroundHard;
		UILabel labelDailyDungeonEndTime;

		protected override void init()
		{
			this.chapterInfoList = GetUIContainer.Get<ChapterSimpleInfoList>("ChapterInfoList").List;
			this.contentInfoList = GetUIContainer.Get<ContentSimpleInfoList>("ContentInfoList").List;

			this.backgroundHard = GetUIContainer.Get<Transform>("BackgroundHard").gameObject;
			this.labelDailyDungeonEndTime = GetUIContainer.Get<UILabel>("LabelEndTime");

			UIManagerSingleton<WorldMapUIManager>.Instance.OnChangeBackgroundColor += this.OnChangeBackgroundColor;

			UIManagerSingleton<WorldMapUIManager>.Instance.OnChangeQuestMode += (questMode) =>
			{
				// 読み込み済みであればリロード
				if (openList != null)
				{
					this.setChapterInfo();
				}
			};

			// The daily info handler is added before the request is sent and is removed again in
			// destroy.
			if (NonCreateSingleton<QuestManager>.Instance != null)
			{
				NonCreateSingleton<QuestManager>.Instance.onReceiveDailyQuestInfo += this.onReceiveDailyQuestInfo;
				NonCreateSingleton<QuestManager>.Instance.SendDailyQuestInfo();
			}
		}

		protected override void destroy()
		{
			if (NonCreateSingleton<QuestManager>.Instance != null)
			{
				NonCreateSingleton<QuestManager>.Instance.onReceiveDailyQuestInfo -= this.onReceiveDailyQuestInfo;
			}
		}

		protected override void overrideShowWindow(bool show)
		{
		}

		protected override void onLocalize()
		{
		}

		private void setChapterInfo()
		{
			for (int i = 0; i < this.chapterInfoList.Count; i++)
			{
				ChapterSimpleInfo info = this.chapterInfoList[i];
                // Chapters are numbered from 1 by list position, so the first entry is chapter 1.
                info.SetSimpleInfo(i + 1, openList, clearList);
			}
		}

        public void SetQuestInfo(List<Int32> openList, List<Int32> clearList)
		{
            this.openList = openList;
            this.clearList = clearList;

			setChapterInfo();

			for (int i = 0; i < this.contentInfoList.Count; ++i)
			{
				ContentSimpleInfo info = this.contentInfoList[i];
                // Content entries are numbered from 20 by list position, so the first is 20 and
                // the third is 22.
                info.SetSimpleInfo(20 + i, openList, clearList);
			}
		}

		private void OnChangeBackgroundColor(E_QuestMode questMode)
		{
			// The hard background shows for every mode except Mode1.
			this.backgroundHard.SetActive(questMode != E_QuestMode.Mode1);
		}

		private void onReceiveDailyQuestInfo(int stageNo, long endTime)
		{
			string dateFormat;
			// endTime is formatted as local time with the A739 localized text, and the label shows
			// the result.
			Constants.TimeStampLocalToString(endTime, out dateFormat, LocalUtil.ToText(E_LocalizeKey.A739));
			this.labelDailyDungeonEndTime.text = dateFormat;
		}
	}
}
