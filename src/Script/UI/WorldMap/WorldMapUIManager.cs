/*
 * Owns the world map UI. It stores the character's quest progress, tracks the selected quest mode
 * and drives the world map windows from both. SetQuestInfo turns the finished-quest IDs into open
 * and cleared ID lists for WorldMapWindow. The QuestMode setter notifies subscribers, such as
 * WorldMapWindow, which redraws its chapters and background. Each Start method launches a
 * coroutine that waits one second and then opens the matching chapter, content or stage window;
 * three of them first destroy the stage result UI. The control UI stays hidden while this manager
 * is alive.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Script.Data.Enum;

using Script.Data.Quest;


using Script.GameSystem.Job;

using Script.UI.Base;

using Script.Data.Manager;
using Script.GameSystem.Manager;
using UniRx;
using Script.UI.Control;
using Script.UI.InfinityForest;
using Script.UI.StageResult;
using Multi.Object;
using Script.UI.Town;
using Sfs2X.Entities.Data;

namespace Script.UI.WorldMap
{
	public class WorldMapUIManager : UIManagerSingleton<WorldMapUIManager>
	{
		public DCharQuestInfo CharQuestInfo { get; private set; }
		public E_QuestMode finishDailyQuestMode { get; private set; }
		public List<DCharQuestDetail> QuestDetailList { get; private set; }

		/// <summary>
		/// Last cleared easy quest ID, kept so startLastQuest can find the chapter and stage to
		/// reopen.
		/// </summary>
		int finishEasyQuestID;

		public Action<E_QuestMode> OnChangeQuestMode;

		public Action<E_QuestMode> OnChangeBackgroundColor;

		E_QuestMode	questMode;
		/// <summary>
		/// The callbacks fire only when the mode actually changes, OnChangeQuestMode first and
		/// OnChangeBackgroundColor second.
		/// </summary>
		public E_QuestMode QuestMode
		{
			get{
				return questMode;
			}
			set{
				if (questMode != value)
				{
					questMode = value;

					if (OnChangeQuestMode != null)
					{
						this.OnChangeQuestMode(questMode);
					}
					if (OnChangeBackgroundColor != null)
					{
						this.OnChangeBackgroundColor(questMode);
					}
				}
			}
		}

        protected override void Awake()
        {
            base.Awake();
        }

		protected override void init()
		{
			var accWindow = GetWindow<AccompanyWindow>();
			var quickWindow = GetWindow<StageAssistWindow>();
			this.GetWindow<WorldMapWindow>().ShowWindow(true);
			this.GetWindow<WorldMapTitleWindow>().ShowWindow(true);

			// Selecting a friend in the accompany window passes that choice on to the stage assist
			// window.
			accWindow.onSelectedInfo = quickWindow.SetAccFriend;

			//クエストではDestroy時に表示をONにする
			ControlUIManager.Instance.SetVisible(false);
		}

		/// <summary>
		/// Restores the control UI hidden in init and closes any infinity forest UI still open.
		/// </summary>
		protected override void destroy()
		{
			ControlUIManager.Instance.SetVisible(true);
			UIManagerSingleton<InfinityForestUIManager>.DestroyUI();
		}

		protected override void __setVisible(bool visible)
		{
		}

		/// <summary> クエスト情報をセット </summary>
		public void SetQuestInfo(DCharQuestInfo info, List<DCharQuestDetail> detailInfoList)
		{
			CharQuestInfo = info;
            QuestDetailList = detailInfoList;
			// Resetting to Mode1 fires the mode callbacks if the mode was different, before the
			// window below receives the new lists.
			QuestMode = E_QuestMode.Mode1;

            finishDailyQuestMode = (E_QuestMode)info.finish_daily_quest_mode;
			// A stored mode of 0 is treated as Mode1.
			if (finishDailyQuestMode == 0) {
				finishDailyQuestMode = E_QuestMode.Mode1;
			}

			this.finishEasyQuestID = info.finish_easy_quest_id;

            // Open quests come from the easy progress only, while cleared quests merge the easy
            // and hard progress into one list.
            var openList = QuestDataManager.Instance.GetOpenQuestIDList(info.finish_easy_quest_id);
            var clearList = QuestDataManager.Instance.GetClearQuestIDList(info.finish_easy_quest_id);
            clearList.AddRange(QuestDataManager.Instance.GetClearQuestIDList(info.finish_hard_quest_id));

            this.GetWindow<WorldMapWindow>().SetQuestInfo(openList, clearList);
		}

		public void StartInfinityQuest()
		{
			UIManagerSingleton<StageResultUIManager>.DestroyUI(null);
			// The coroutine is started by name, so the string must match the method name exactly;
			// the other Start methods pass their single argument the same way.
			this.StartCoroutine("startInfinityQuest");
		}

		IEnumerator startInfinityQuest()
		{
			yield return new WaitForSeconds(1.0f);

			var info = this.GetWindow<WorldMapWindow>().GetContentInfoList.Find(a => a.ContentMode == E_ContentMode.InfinityForest);
			info.SetInfinityForest();
		}
        
		public void StartRaidParty(UniRx.Tuple<Int32, Int32, Int32, ISFSArray> tuple)
        {
            this.StartCoroutine("startRaidParty", tuple);
		}
		
		IEnumerator startRaidParty(UniRx.Tuple<Int32, Int32, Int32, ISFSArray> tuple)
        {
            var roomIndex = tuple.Item1;
            var myIndex = tuple.Item2;
            var raidQuestID = tuple.Item3;
            var otherCharacters = tuple.Item4;

            // Each entry of the SFS array becomes battle info, in array order, before the
            // one-second wait.
            var multiCharBattleInfo = new List<DCharBattleInfo>(otherCharacters.Count);

			for (var i = 0; i < otherCharacters.Count; ++i)
            {
                var isfs = otherCharacters.GetSFSObject(i);
                var multiChar = MultiDungeonManager.Instance.GetMultiCharacterData(isfs);
				multiCharBattleInfo.Add(multiChar.CharBattleInfo);
            }

            yield return new WaitForSeconds(1.0f);

			var raidContentInfo = this.GetWindow<WorldMapWindow>().GetContentInfoList.Find(a => a.ContentMode == E_ContentMode.Raid);
            // The party window gets the room members and this player's index before the raid entry
            // opens its party view for raidQuestID.
            this.GetWindow<PartyWindow>().SetRoomData(multiCharBattleInfo, myIndex);
            raidContentInfo.SetParty(true, raidQuestID);

		}

		public void StartRaidQuest(QuestData questData)
		{
			UIManagerSingleton<StageResultUIManager>.DestroyUI(null);
			this.StartCoroutine("startRaidQuest",questData);
		}

		IEnumerator startRaidQuest(QuestData questData)
		{
			yield return new WaitForSeconds(1.0f);

			var info = this.GetWindow<WorldMapWindow>().GetContentInfoList.Find(a => a.ContentMode == E_ContentMode.Raid);
			info.SetParty(false, questData.quest_id);
		}

		public void StartCusomQuest(QuestData questData)
		{
			UIManagerSingleton<StageResultUIManager>.DestroyUI(null);
			this.StartCoroutine("startCustomQuest", questData);
		}

		IEnumerator startCustomQuest(QuestData questData)
		{
			yield return new WaitForSeconds(1.0f);

			// The mode is set first so the mode callbacks have run before the chapter is clicked.
			QuestMode = questData.quest_mode;
			if (questData.DungeonType == QuestDungeonType.MAIN)
			{
				var info = this.GetWindow<WorldMapWindow>().GetChapterInfoList.Find(a => a.ChapterNumber == questData.chapt_no);
				if (info != null)
				{
					// BroadcastMessage calls OnClick on the chapter object and its children,
					// reusing the tap path.
					info.BroadcastMessage("OnClick");
				}

				// Stage windows open only for quests in the open list; any other quest shows a
				// notice instead.
				if (this.GetWindow<WorldMapWindow>().openList.Contains(questData.quest_id))
				{
	                GetWindow<BlurWindow>().ShowWindow(true);
	                GetWindow<StageInfoWindow>().ShowWindow(true);
	                GetWindow<StageInfoWindow>().SetData(questData);
	                GetWindow<StageAssistWindow>().ShowWindow(true, questData.DungeonType);
	                GetWindow<QuickButtonWindow>().ShowWindow(true, questData.DungeonType);
				}
				else
				{
					LocalUtil.ShowTouchNotice(E_LocalizeKey.A1011);
				}
			}
			else if (questData.DungeonType == QuestDungeonType.DAY_DUNGEON)
			{
				var info = this.GetWindow<WorldMapWindow>().GetContentInfoList.Find(a => a.ContentMode == E_ContentMode.DailyDungeon);
				if (info != null)
				{
					info.BroadcastMessage("OnClick");
				}

			}
		}

		public void StartLastQuest(UniRx.Tuple<QuestDungeonType, bool> tuple)
		{
			this.StartCoroutine("startLastQuest", tuple);
		}

		IEnumerator startLastQuest(UniRx.Tuple<QuestDungeonType, bool> tuple)
		{
			yield return new WaitForSeconds(1.0f);

			var dungeonType = tuple.Item1;

			if (dungeonType == QuestDungeonType.MAIN)
			{
				var isHardMission = tuple.Item2;
				// リザルトの情報からクエストを取得
				QuestData questData = QuestDataManager.Instance.GetQuest(this.finishEasyQuestID);
				// If the finished easy quest is not found, chapter 1 stage 1 is used. For example,
				// a finished quest in chapter 3 stage 5 with a hard mission looks up chapter 3
				// stage 5 in Mode2.
				var chapter = (questData != null ? questData.chapt_no : (byte)1);
				var stage = (questData != null ? questData.stage_no : (byte)1);
				E_QuestMode questMode = isHardMission ? E_QuestMode.Mode2 : E_QuestMode.Mode1;
				questData = QuestDataManager.Instance.GetQuest(chapter, stage, questMode);

				var info = this.GetWindow<WorldMapWindow>().GetChapterInfoList.Find(a => a.ChapterNumber == chapter);
				if (info != null)
				{
					info.BroadcastMessage("OnClick");
				}
				// Unlike startCustomQuest, the mode is set here after the chapter click.
				QuestMode = questData.quest_mode;
				if (this.GetWindow<WorldMapWindow>().openList.Contains(questData.quest_id))
				{
					GetWindow<BlurWindow>().ShowWindow(true);
					GetWindow<StageInfoWindow>().ShowWindow(true);
					GetWindow<StageInfoWindow>().SetData(questData);
					GetWindow<StageAssistWindow>().ShowWindow(true, questData.DungeonType);
					GetWindow<QuickButtonWindow>().ShowWindow(true, questData.DungeonType);
				}
				else
				{
					LocalUtil.ShowTouchNotice(E_LocalizeKey.A1011);
				}
			}
			else if (dungeonType == QuestDungeonType.RAID_DUNGEON)
			{
				// Raid and league only reopen their content entry; no stage window is opened.
				var info = this.GetWindow<WorldMapWindow>().GetContentInfoList.Find(a => a.ContentMode == E_ContentMode.Raid);
				if (info != null)
				{
					info.BroadcastMessage("OnClick");
				}
			}
            else if (dungeonType == QuestDungeonType.LEAGUE)
			{
				var info = this.GetWindow<WorldMapWindow>().GetContentInfoList.Find(a => a.ContentMode == E_ContentMode.League);
				if (info != null)
				{
					info.BroadcastMessage("OnClick");
				}
			}
		}

		protected override void onBackKey()
		{
			// The back key takes the same path as the title window's back button.
			GetWindow<WorldMapTitleWindow>().GoBack();
		}
	}

}
