/*
 * Loads the quest, card drop, simple drop and main mission tables from the game database and
 * answers lookups over them. Quests are kept twice: once by quest ID, and once grouped by chapter
 * and mode into lists sorted by quest ID, so a list index stands for the same stage position
 * across modes. The gate-list and previous/next methods rely on that alignment: they pair Mode1
 * and Mode2 entries by index and treat the Mode1 list as the chapter's stage order. Lookups assume
 * the read steps have run; until then the dictionaries are null.
 */
using Script.Data.DNData;
using Script.Data.Enum;
using Script.Data.MainMission;
using Script.Data.Quest;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Script.Data.Manager
{
    public class QuestDataManager : Base.BaseDataManager<QuestDataManager>
    {
        /// <summary>
        /// Dictionary key for a chapter and a mode. Because it is a struct of two fields, it
        /// compares by value, so separately built keys with the same chapter and mode find the same
        /// list.
        /// </summary>
        public struct ChapterMode
        {
            public int Chapter;
            public E_QuestMode QuestMode;

            public ChapterMode(int ch, E_QuestMode mode)
            {
                Chapter = ch;
                QuestMode = mode;
            }
        }

        Dictionary<int, QuestData> questDataDic;
        /// <summary>
        /// For each chapter and mode, its quests in ascending quest ID order. The gate-list and
        /// previous/next methods index these lists by position.
        /// </summary>
        Dictionary<ChapterMode, List<QuestData>> ChapterQuestListDic;
        Dictionary<int, List<QuestDropSimpleData>> questDropSimpleDataDic;
        /// <summary>
        /// Card drops for each quest ID, kept sorted by display value; the simple drops above stay
        /// in table order.
        /// </summary>
        Dictionary<int, List<QuestDropCardData>> questDropCardDataDic;
        Dictionary<int, MainMissionData> mainMissionDataDic;

        #region Basic
        public QuestDataManager() : base() { }

        protected override void setLoadEvent()
        {
            _setLoadEvent(readQueatData, 1);
            _setLoadEvent(readQuestDropSimpleData, 1);
            _setLoadEvent(readQuestDropData, 1);
            _setLoadEvent(readMainMissionData, 1);
        }

        protected override void preLoad()
        {
        }

        protected override void addEvent()
        {
        }
        protected override void removeEvent()
        {
        }

        /// <summary>
        /// Empties the tables but keeps the dictionary objects, so lookups after a clear find
        /// nothing instead of failing on null.
        /// </summary>
        protected override void clearData()
        {
            if (questDataDic != null)
            {
                questDataDic.Clear();
            }

            if (ChapterQuestListDic != null)
            {
                ChapterQuestListDic.Clear();
            }
            
            if (questDropSimpleDataDic != null)
            {
                questDropSimpleDataDic.Clear();
            }

            if (questDropCardDataDic != null)
            {
                questDropCardDataDic.Clear();
            }

            if (mainMissionDataDic != null)
            {
                mainMissionDataDic.Clear();
            }
        }
        #endregion

        protected override void clearCachedData()
        {
        }

        /// <summary>
        /// 읽기 퀘스트 정보.
        /// </summary>
        /// <param name="progress"></param>
        private void readQueatData(ref float progress)
        {
            // A null table result returns before the clear, so any earlier grouping stays as it
            // was.
            var questDataList = SQLiteManager.Instance.GameDatabase.ReadTable<QuestDataHelper>();
            if (questDataList == null)
                return;

            if (ChapterQuestListDic == null)
                ChapterQuestListDic = new Dictionary<ChapterMode, List<QuestData>>();
            ChapterQuestListDic.Clear();

            for (int idx = 0; idx < questDataList.Count; ++idx)
            {
                if (questDataList[idx] == null)
                    continue;

                QuestData data = new QuestData(questDataList[idx]);
                ChapterMode key = new ChapterMode(data.chapt_no, data.quest_mode);
                if (ChapterQuestListDic.ContainsKey(key))
                {
                    // Contains uses QuestData's equality, so whether a repeated row is skipped
                    // depends on how that type compares.
                    if (ChapterQuestListDic[key].Contains(data))
                        continue;
                    ChapterQuestListDic[key].Add(data);
                }
                else
                {
                    ChapterQuestListDic.Add(key,new List<QuestData>());
                    ChapterQuestListDic[key].Add(data);
                }

                //IOS에선 Sort 알고리즘 Bug로 인해 Hard에 Normal을 먼저 읽어냄..
                ChapterQuestListDic[key].Sort(delegate (QuestData data1, QuestData data2) {
                    // Sorting after every insert keeps each list ordered by quest ID as it grows.
                    // For example, IDs arriving as 30, 10, 20 end as 10, 20, 30. The index
                    // alignment between modes depends on this order.
                    return data1.quest_id.CompareTo(data2.quest_id);
                });
            }
            
            // The ID dictionary gets its own QuestData objects, so the instances it returns are
            // not the ones held in the chapter lists. For a repeated ID, the first row wins.
            if (questDataDic == null)
                questDataDic = new Dictionary<int, QuestData>(questDataList.Count);
            questDataDic.Clear();

            for (int idx = 0; idx < questDataList.Count; ++idx)
            {
                if (questDataList[idx] == null)
                    continue;
				if (questDataDic.ContainsKey(questDataList[idx].quest_id))
					continue;
                questDataDic.Add(questDataList[idx].quest_id, new QuestData(questDataList[idx]));
            }

        }
        /// <summary>
        /// 읽기 퀘스트 간략보상 정보.
        /// </summary>
        /// <param name="progress"></param>
        private void readQuestDropSimpleData(ref float progress)
        {
            var questDropDataList = SQLiteManager.Instance.GameDatabase.ReadTable<QuestDropSimpleDataHelper>();
            if (questDropDataList == null)
                return;

            if (questDropSimpleDataDic == null)
                questDropSimpleDataDic = new Dictionary<int, List<QuestDropSimpleData>>(questDropDataList.Count);
            // Each read rebuilds from scratch. Rows are appended under their quest ID in table
            // order, with no check for repeated sequence numbers.
            questDropSimpleDataDic.Clear();
            for (int idx = 0; idx < questDropDataList.Count; ++idx)
            {
                if (questDropDataList[idx] == null)
                    continue;

                if (!questDropSimpleDataDic.ContainsKey(questDropDataList[idx].quest_id))
                    questDropSimpleDataDic.Add(questDropDataList[idx].quest_id, new List<QuestDropSimpleData>());

                QuestDropSimpleData data = new QuestDropSimpleData(questDropDataList[idx]);
                questDropSimpleDataDic[questDropDataList[idx].quest_id].Add(data);
            }
        }
        /// <summary>
        /// 읽기 퀘스트 보상 정보.
        /// </summary>
        /// <param name="progress"></param>
        private void readQuestDropData(ref float progress)
        {
            var questDropDataList = SQLiteManager.Instance.GameDatabase.ReadTable<QuestDropCardData>();
            if (questDropDataList == null)
                return;

            if (questDropCardDataDic == null)
                questDropCardDataDic = new Dictionary<int, List<QuestDropCardData>>(questDropDataList.Count);
            questDropCardDataDic.Clear();
            for (int idx = 0; idx < questDropDataList.Count; ++idx)
            {
                if (questDropDataList[idx] == null)
                    continue;

                if (!questDropCardDataDic.ContainsKey(questDropDataList[idx].quest_id))
                    questDropCardDataDic.Add(questDropDataList[idx].quest_id, new List<QuestDropCardData>());

                questDropCardDataDic[questDropDataList[idx].quest_id].Add(questDropDataList[idx]);

                //IOS에선 Sort 알고리즘 Bug로 인해 정렬이 제대로 되지 않음.
                questDropCardDataDic[questDropDataList[idx].quest_id].Sort(delegate (QuestDropCardData a, QuestDropCardData b) {
                    // Re-sorting after each add keeps a quest's cards ordered by display value.
                    // List.Sort is not stable, so cards sharing a display value have no guaranteed
                    // relative order.
                    return a.display.CompareTo(b.display);
                });
            }
        }

        private void readMainMissionData(ref float progress)
        {
            var mainMissionList = SQLiteManager.Instance.GameDatabase.ReadTable<MainMissionDataHelper>();
            if (mainMissionList == null)
                return;

            if (mainMissionDataDic == null)
                mainMissionDataDic = new Dictionary<int, MainMissionData>(mainMissionList.Count);

            mainMissionDataDic.Clear();
            for (int i = 0; i < mainMissionList.Count; ++i)
            {
                if (mainMissionList[i] == null)
                    continue;
                // A repeated mission ID is logged, and the first row is kept.
                if (mainMissionDataDic.ContainsKey(mainMissionList[i].main_mission_id))
                {
                    Debug.LogError("중복된 ID가 존재합니다 = " + mainMissionList[i].main_mission_id);
                    continue;
                }
                mainMissionDataDic.Add(mainMissionList[i].main_mission_id, new MainMissionData(mainMissionList[i]));
            }
        }


        /// <summary>
        /// Quest ID 값으로 Quest Data 리턴
        /// </summary>
        /// <param name="questCode"> Quest ID </param>
        /// <returns> Quest Data </returns>
        public QuestData GetQuest(int questCode)
        {
            // Returns null for an unknown ID.
            if (questDataDic.ContainsKey(questCode))
                return questDataDic[questCode];

            return null;
        }

        /// <summary>
        /// 챕터, 스테이지, 모드로 Quest Data 리턴.
        /// </summary>
        /// <param name="chapterNum">챕터 번호.</param>
        /// <param name="stageNum">스테이지 번호.</param>
        /// <param name="questMode">퀘스트 모드.</param>
        /// <returns>Quest Data.</returns>
        public QuestData GetQuest(byte chapterNum,byte stageNum,E_QuestMode questMode)
        {
            ChapterMode key = new ChapterMode(chapterNum, questMode);
            if (ChapterQuestListDic.ContainsKey(key))
            {
                // The byte chapter widens to the int key. Find returns the first quest in ID order
                // with that stage, or null.
                return ChapterQuestListDic[key].Find(data => data.stage_no == stageNum);
            }
            return null;
        }

        /// <summary>
        /// 해당 챕터의 퀘스트 Data List 리턴.
        /// </summary>
        /// <param name="chapterNum">챕터 번호.</param>
        /// <param name="questMode">퀘스트 모드.</param>
        /// <returns>Quest Data List</returns>
        public List<QuestData> GetChapterQuestList(int chapterNum, E_QuestMode questMode)
        {
            ChapterMode key = new ChapterMode(chapterNum, questMode);
            if (ChapterQuestListDic.ContainsKey(key))
            {
                // Callers get the stored list itself, so changing it changes the cached grouping.
                return ChapterQuestListDic[key];
            }

            return null;
        }

        public List<QuestData> GetAllQuestModeQuestList(int chapterNum, int stageNum)
        {
            var list = new List<QuestData>();

            // Scans every quest regardless of mode, so the result holds that stage in all modes,
            // in dictionary enumeration order.
            foreach(var itr in questDataDic.Values)
            {
                if(itr.chapt_no == chapterNum && itr.stage_no == stageNum)
                {
                    list.Add(itr);
                }
            }

            return list;
        }

        /// <summary>
        /// 해당 챕터의 퀘스트 개수를 리턴.
        /// </summary>
        /// <param name="chapterNum">챕터 번호.</param>
        /// <param name="questMode">퀘스트 모드.</param>
        /// <returns>해당 챕터의 퀘스트 개수.</returns>
        public int GetChapterQuestCount(int chapterNum, E_QuestMode questMode)
        {
            ChapterMode key = new ChapterMode(chapterNum, questMode);
            if (ChapterQuestListDic.ContainsKey(key))
            {
                // Returns 0 for an unknown chapter and mode, where the list lookup above returns
                // null.
                return ChapterQuestListDic[key].Count;
            }

            return 0;
        }

        /// <summary>
        /// 간략보상 정보 DataList.
        /// </summary>
        /// <param name="questID">퀘스트 ID.</param>
        /// <returns>간략보상 정보 DataList.</returns>
        public List<QuestDropSimpleData> GetQuestDropSimpleDataList(int questID)
        {
            return questDropSimpleDataDic.ContainsKey(questID) ? questDropSimpleDataDic[questID] : null;
        }

        /// <summary>
        /// 퀘스트 보상제비뽑기 정보 DataList.
        /// </summary>
        /// <param name="questID">퀘스트 ID.</param>
        /// <returns>퀘스트 보상제비뽑기 정보 DataList.</returns>
        public List<QuestDropCardData> GetQuestDropCardDataList(int questID)
        {
            // Unlike the simple drop lookup, which returns null, an unknown quest here yields a
            // new empty list, so callers can iterate without a null check.
            return questDropCardDataDic.ContainsKey(questID) ? questDropCardDataDic[questID] : new List<QuestDropCardData>();
        }

        /// <summary>
        /// 검은게이트(스테이지, 에픽) 진행을 위해 현재 퀘스트의 오픈 되어야하는 최종 퀘스트 DataList 리턴.
        /// </summary>
        /// <param name="questID">오픈퀘스트 ID.</param>
        /// <returns>오픈퀘스트 DataList.</returns>
        public List<int> GetOpenQuestIDList(int questID)
        {
            List<int> openQuestDataList = new List<int>();

            //지정한 퀘스트 ID값이 0이면, 튜토리얼 퀘스트를 바로 접근하므로 오픈퀘스트 목록에 기본값을 넣어줌.
            if (questID == 0)
            {
                //naturebg003_004_normal_001_20 -> 튜토리얼, 기사왕의 숲 흑화예방.
                openQuestDataList.Add(GetQuest(1,1,E_QuestMode.Mode1).quest_id);
                return openQuestDataList;
            }

            QuestData questData = GetQuest(questID);

            //검은게이트에서는 노말모드 또는 하드모드만 선택하여 진행 할 수 있으므로 모드가 2가지만 체크함.
            for (int chIdx = 1; chIdx < questData.chapt_no; ++chIdx)
            {
                var normalModeKey = new ChapterMode(chIdx, E_QuestMode.Mode1);
                var hardModeKey = new ChapterMode(chIdx, E_QuestMode.Mode2);
                // An earlier chapter counts only when both mode lists exist. Each position adds
                // its Mode1 ID and then its Mode2 ID, reading the Mode2 list at the Mode1 list's
                // positions, so both lists must be the same length. Example: chapter 1 with normal
                // 101, 102, 103 and hard 201, 202, 203 adds 101, 201, 102, 202, 103, 203.
                if (ChapterQuestListDic.ContainsKey(normalModeKey) && ChapterQuestListDic.ContainsKey(hardModeKey))
                {
                    for (int questIdx = 0; questIdx < ChapterQuestListDic[normalModeKey].Count; ++questIdx)
                    {
                        var normalModeData = ChapterQuestListDic[normalModeKey][questIdx];
                        var hardModeData = ChapterQuestListDic[hardModeKey][questIdx];
                        
                        openQuestDataList.Add(normalModeData.quest_id);
                        openQuestDataList.Add(hardModeData.quest_id);
                    }
                }
            }

            var currentChapterNormalModeKey = new ChapterMode(questData.chapt_no, E_QuestMode.Mode1);
            var currentChapterHardModeKey = new ChapterMode(questData.chapt_no, E_QuestMode.Mode2);

            // The comparison checks Mode1 IDs against the given quest ID. Example: current chapter
            // normal 111, 112, 113, hard 211, 212, 213 and quest 112. Positions 0 and 1 add 111,
            // 211, 112, 212; then 113 is above 112, so only 113 is added and the loop stops.
            if (ChapterQuestListDic.ContainsKey(currentChapterNormalModeKey) && ChapterQuestListDic.ContainsKey(currentChapterHardModeKey))
            {
                //현재 챕터의 걸어온길 퀘스트 판독.
                for (int questIdx = 0; questIdx < ChapterQuestListDic[currentChapterNormalModeKey].Count; ++questIdx)
                {
                    var normalModeData = ChapterQuestListDic[currentChapterNormalModeKey][questIdx];

                    if (normalModeData.quest_id <= questData.quest_id)
                    {
                        //모든 모드 퀘스트 오픈(표시).
                        openQuestDataList.Add(ChapterQuestListDic[currentChapterNormalModeKey][questIdx].quest_id);
                        openQuestDataList.Add(ChapterQuestListDic[currentChapterHardModeKey][questIdx].quest_id);
                    }
                    else
                    {
                        //다음 퀘스트가 Boss Stage에 도달하기 전까지 Normal Mode만 오픈.
                        openQuestDataList.Add(ChapterQuestListDic[currentChapterNormalModeKey][questIdx].quest_id);
                        break;
                    }
                    // This is reached only when the given quest is the chapter's last Mode1 quest,
                    // such as quest 113 in the example above. After 113 and 213 are added, the
                    // first Mode1 quest of the next chapter is added, if that chapter exists.
                    if (normalModeData.quest_id == questData.quest_id && (questIdx + 1 == ChapterQuestListDic[currentChapterNormalModeKey].Count))
                    {
                        ChapterMode nextChapterNormalMode = new ChapterMode(questData.chapt_no + 1, E_QuestMode.Mode1);
                        if (ChapterQuestListDic.ContainsKey(nextChapterNormalMode))
                        {
                            openQuestDataList.Add(ChapterQuestListDic[nextChapterNormalMode][0].quest_id);
                        }
                    }
                }
            }
            return openQuestDataList;
        }

        /// <summary>
        /// 검은게이트(스테이지, 에픽) 진행을 위해 현재 퀘스트의 클리어 되어야하는 최종 퀘스트 DataList 리턴.
        /// </summary>
        /// <param name="questID">클리어퀘스트 ID.</param>
        /// <returns>클리어퀘스트 DataList.</returns>
        public List<int> GetClearQuestIDList(int questID)
        {
            List<int> clearQuestDataList = new List<int>();

            //지정한 퀘스트 ID값이 0이면, 튜토리얼 퀘스트를 바로 접근하므로 클리어퀘스트 목록에 아무것도 넣어주지 않음.
            if (questID == 0)
            {
                return clearQuestDataList;
            }

            QuestData questData = GetQuest(questID);

            //검은게이트에서는 퀘스트 모드에 상관없이, 선택한 챕터의 퀘스트 최상위 레벨까지만 진행가능하며 그에따른 코드.
            for (int chIdx = 1; chIdx < questData.chapt_no; ++chIdx)
            {
                // Unlike the open list, this uses only the given quest's own mode and adds every
                // quest of each earlier chapter in that mode. Example: quest 112 in Mode1, chapter
                // 2, with chapter 1 holding 101, 102, 103, first gives 101, 102, 103.
                var key = new ChapterMode(chIdx, questData.quest_mode);
                if (ChapterQuestListDic.ContainsKey(key))
                {
                    for (int questIdx = 0; questIdx < ChapterQuestListDic[key].Count; ++questIdx)
                    {
                        var data = ChapterQuestListDic[key][questIdx];
                        clearQuestDataList.Add(data.quest_id);
                    }
                }
            }

            var currentChapter = new ChapterMode(questData.chapt_no, questData.quest_mode);
            if (ChapterQuestListDic.ContainsKey(currentChapter))
            {
                for (int questIdx = 0; questIdx < ChapterQuestListDic[currentChapter].Count; ++questIdx)
                {
                    var data = ChapterQuestListDic[currentChapter][questIdx];
                    // Continuing that example, chapter 2's 111 and 112 are added and 113 stops the
                    // loop, so the result ends with the given quest.
                    if (data.quest_id <= questData.quest_id)
                    {
                        clearQuestDataList.Add(ChapterQuestListDic[currentChapter][questIdx].quest_id);
                    }
                    else
                    {
                        break;
                    }
                }
            }
            return clearQuestDataList;
        }

        /// <summary>
        /// 해당 퀘스트의 다음 퀘스트(스테이지)를 리턴.
        /// </summary>
        /// <param name="questData">기준 퀘스트 Data.</param>
        /// <returns>다음 퀘스트(스테이지) Data.</returns>
        public QuestData GetNextQuest(QuestData questData)
        {
            ChapterMode key;

            // Day dungeons move across modes instead of stages. The result is the first quest of
            // the next mode value in the same chapter, or null when no such mode list exists.
            if(questData.DungeonType == QuestDungeonType.DAY_DUNGEON)
            {
                key = new ChapterMode(questData.chapt_no, (E_QuestMode)((byte)questData.quest_mode + 1));
                if (ChapterQuestListDic.ContainsKey(key))
                    return ChapterQuestListDic[key][0];
                else
                    return null;
            }
            else
            {
                ChapterMode selectedChapterKey = new ChapterMode(questData.chapt_no, questData.quest_mode);
                ChapterMode originKey = new ChapterMode(questData.chapt_no, E_QuestMode.Mode1);

                if (ChapterQuestListDic.ContainsKey(selectedChapterKey))
                {
                    // The position is found in the quest's own mode list, but the result is read
                    // from the chapter's Mode1 list, so moving on from any mode lands on a Mode1
                    // quest.
                    int idx = ChapterQuestListDic[selectedChapterKey].FindIndex(data => data.quest_id == questData.quest_id);
                    if (idx == -1)
                    {
                        Constants.LogError("index error ch", selectedChapterKey.Chapter,", mode", selectedChapterKey.QuestMode);
                        return null;
                    }

                    // Example: a Mode2 quest at position 1 of a three-quest chapter returns Mode1
                    // position 2. At position 2, it moves to the next chapter's first Mode1 quest,
                    // or null if there is none.
                    if ((idx + 1) < ChapterQuestListDic[originKey].Count)
                    {
                        return ChapterQuestListDic[originKey][idx + 1];
                    }
                    else
                    {
                        ChapterMode nextChapter = new ChapterMode(questData.chapt_no + 1, E_QuestMode.Mode1);
                        if (ChapterQuestListDic.ContainsKey(nextChapter))
                        {
                            return ChapterQuestListDic[nextChapter][0];
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// 해당 퀘스트의 이전 퀘스트(스테이지)를 리턴.
        /// </summary>
        /// <param name="questData">기준 퀘스트 Data.</param>
        /// <returns>이전 퀘스트(스테이지) Data.</returns>
        public QuestData GetPrevQuest(QuestData questData)
        {
            ChapterMode key;

            if (questData.DungeonType == QuestDungeonType.DAY_DUNGEON)
            {
                // Day dungeons step back to the first quest of the previous mode value in the same
                // chapter.
                key = new ChapterMode(questData.chapt_no, (E_QuestMode)((byte)questData.quest_mode - 1));
                if (ChapterQuestListDic.ContainsKey(key))
                    return ChapterQuestListDic[key][0];
                else
                    return null;
            }
            else
            {
                ChapterMode selectedChapterKey = new ChapterMode(questData.chapt_no, questData.quest_mode);
                ChapterMode originKey = new ChapterMode(questData.chapt_no, E_QuestMode.Mode1);

                if (ChapterQuestListDic.ContainsKey(selectedChapterKey))
                {
                    int idx = ChapterQuestListDic[selectedChapterKey].FindIndex(data => data.quest_id == questData.quest_id);
                    if (idx == -1)
                    {
                        Constants.LogError("index error ch", selectedChapterKey.Chapter, ", mode", selectedChapterKey.QuestMode);
                        return null;
                    }

                    int prevIdx = idx - 1;
                    // Position 0 falls back to the previous chapter's last Mode1 quest. For
                    // example, position 0 in chapter 3 returns chapter 2's final Mode1 quest, and
                    // the result is null when no earlier chapter list exists.
                    if (prevIdx >= 0 && prevIdx < ChapterQuestListDic[originKey].Count)
                    {
                        return ChapterQuestListDic[originKey][prevIdx];
                    }
                    else
                    {
                        ChapterMode preChapter = new ChapterMode(questData.chapt_no - 1, E_QuestMode.Mode1);
                        if (ChapterQuestListDic.ContainsKey(preChapter))
                        {
                            int preChapterQuestCount = ChapterQuestListDic[preChapter].Count;
                            // An existing but empty previous list is logged and gives null instead
                            // of reading at index -1.
                            if (preChapterQuestCount == 0)
                            {
                                Constants.LogError("PreChapter가 존재하지 않습니다");
                                return null;
                            }
                            else
                                return ChapterQuestListDic[preChapter][preChapterQuestCount - 1];
                        }
                    }
                }
                return null;
            }
        }

        public MainMissionData GetMainMission(int mainMissionID)
        {
            // Returns null for an unknown mission ID.
            return mainMissionDataDic.ContainsKey(mainMissionID) ? mainMissionDataDic[mainMissionID] : null;
        }
    }
}
