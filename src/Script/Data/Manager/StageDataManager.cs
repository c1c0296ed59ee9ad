/*
 * Loads monster, monster skill, monster AI, raid boss pattern and stage monster placement tables
 * from the game SQLite database into in-memory dictionaries, then answers lookups by id.
 * setLoadEvent registers each reader with a number; the placement reader gets 3 and calls
 * GetMonsterInfoData, so it relies on the monster info table, registered with 1, having been read
 * first. Each reader creates its dictionary on first use and clears it before filling, so a repeat
 * load replaces old entries rather than merging them. Getters return null, an empty string or 0
 * when the key is missing.
 */
using System.Collections.Generic;
using Stage;
using Script.Data.DNData;
using Script.Data.Enum;
using Script.Data.Manager.Base;
using Script.Data.Stage;
using UnityEngine;

namespace Script.Data.Manager
{
    public class StageDataManager : BaseDataManager<StageDataManager>
    {
        //스테이지 관리 데이터 
        //Chapter,stage,questMode별로 monsterPosition을 키값으로 하는 몬스터 관리 데이터
        private Dictionary<MonsterManageInfo, Dictionary<int, MonsterManageData>> monsterManageDataPositionDic;


        /// <summary>
        /// AI, skill and monster info entries are keyed by their table ids: monster_ai, mskill_id
        /// and monster_id.
        /// </summary>
        private Dictionary<int, MonsterAIData> monsterManageAIDataDic;
        private Dictionary<int, MonsterSkillData> monsterManageSkillDataDic;
        private Dictionary<int, MonsterInfoData> monsterManageInfoDataDic;

        /// <summary>
        /// Raid boss rows are stored as read, keyed by pattern_id, without conversion.
        /// </summary>
        private Dictionary<int, RaidBossPatternData> raidBossPatternDataDic;

        /// <summary>
        /// Shared comma separator handed to the skill and AI data constructors.
        /// </summary>
        char[] separator = new char[1] { ',' };

        protected override void setLoadEvent()
        {
            // Info and skill tables are registered with 1, AI and raid pattern tables with 2, and
            // placement with 3, the last because its reader looks up monster info.
            _setLoadEvent(readMonsterManageMonsterInfo, 1);
            _setLoadEvent(readMonsterManageSkillData, 1);

            _setLoadEvent(readMonsterManageAIData, 2);
            _setLoadEvent(readRaidBossPatternData, 2);

            _setLoadEvent(readMonsterManageData, 3);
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

        protected override void clearData()
        {
            // The readers create these dictionaries lazily, so each may still be null here if its
            // table was never read.
            if (monsterManageDataPositionDic != null)
                monsterManageDataPositionDic.Clear();

            if (monsterManageAIDataDic != null)
                monsterManageAIDataDic.Clear();

            if (monsterManageSkillDataDic != null)
                monsterManageSkillDataDic.Clear();

            if (monsterManageInfoDataDic != null)
                monsterManageInfoDataDic.Clear();

            if (raidBossPatternDataDic != null)
                raidBossPatternDataDic.Clear();
        }

        protected override void clearCachedData()
        {
        }

        /// <summary>
        /// Builds monsterManageInfoDataDic from MonsterData rows, wrapping each in a
        /// MonsterInfoData.
        /// </summary>
        private void readMonsterManageMonsterInfo(ref float progress)
        {
            var serverDataList = SQLiteManager.Instance.GameDatabase.ReadTable<MonsterData>();
            // A null table leaves any earlier dictionary contents untouched, since the clear below
            // is skipped.
            if (serverDataList == null)
                return;
            int length = serverDataList.Count;

            if (monsterManageInfoDataDic == null)
                monsterManageInfoDataDic = new Dictionary<int, MonsterInfoData>(length);

            // Clearing matters when the dictionary already exists from an earlier load.
            monsterManageInfoDataDic.Clear();

            for (int i = 0; i < serverDataList.Count; i++)
            {
                // Progress runs from 0 up to (length-1)/length, e.g. 0, 0.25, 0.5, 0.75 for 4
                // rows; it never reaches 1 inside the loop, and an empty table never sets it.
                progress = (float)i / length;

                // Null rows are skipped but still count toward progress.
                if (serverDataList[i] == null)
                    continue;

                int monsterID = serverDataList[i].monster_id;

                // On a duplicate monster_id the first row wins and later ones are only logged.
                if (monsterManageInfoDataDic.ContainsKey(monsterID))
                {
                    Constants.LogError("겹치는 데이터가 존재합니다 monsterID = ", monsterID);
                }
                else
                {
                    monsterManageInfoDataDic.Add(monsterID, new MonsterInfoData(serverDataList[i]));
                }
            }

        }

        private void readMonsterManageSkillData(ref float progress)
        {
            var serverDataList = SQLiteManager.Instance.GameDatabase.ReadTable<MonsterSkillDataHelper>();

            if (serverDataList == null)
                return;

            int length = serverDataList.Count;

            if (monsterManageSkillDataDic == null)
                monsterManageSkillDataDic = new Dictionary<int, MonsterSkillData>(length);

            monsterManageSkillDataDic.Clear();

            for (int i = 0; i < length; i++)
            {
                progress = (float)i / length;
                if (serverDataList[i] == null)
                    continue;

                int monsterSkillID = serverDataList[i].mskill_id;

                // Same rule as the info table: the first skill row per id is kept and duplicates
                // are logged.
                if (monsterManageSkillDataDic.ContainsKey(monsterSkillID))
                {
                    Constants.LogError("겹치는 데이터가 존재합니다 monsterSkillID = ", monsterSkillID);

                }
                else
                {
                    monsterManageSkillDataDic.Add(monsterSkillID, new MonsterSkillData(separator, serverDataList[i]));
                }
            }

        }

        private void readMonsterManageAIData(ref float progress)
        {
            var serverDataList = SQLiteManager.Instance.GameDatabase.ReadTable<MonsterAIDataHelper>();

            if (serverDataList == null)
                return;

            int length = serverDataList.Count;

            if (monsterManageAIDataDic == null)
                monsterManageAIDataDic = new Dictionary<int, MonsterAIData>(length);

            monsterManageAIDataDic.Clear();

            for (int i = 0; i < length; i++)
            {
                progress = (float)i / length;
                if (serverDataList[i] == null)
                    continue;

                int monsterAIID = serverDataList[i].monster_ai;


                // Unlike the other tables, repeated AI ids are dropped silently with no log,
                // keeping the first row.
                if (monsterManageAIDataDic.ContainsKey(monsterAIID))
                {
                    continue;
                }
                else
                {
                    monsterManageAIDataDic.Add(monsterAIID, new MonsterAIData(separator, serverDataList[i]));
                }
            }
        }

        private void readRaidBossPatternData(ref float progress)
        {
            var serverDataList = SQLiteManager.Instance.GameDatabase.ReadTable<RaidBossPatternData>();

            if (serverDataList == null)
                return;

            int length = serverDataList.Count;

            if (raidBossPatternDataDic == null)
                raidBossPatternDataDic = new Dictionary<int, RaidBossPatternData>(length);

            raidBossPatternDataDic.Clear();

            for (int i = 0; i < length; i++)
            {
                progress = (float)i / length;

                if (serverDataList[i] == null)
                    continue;

                int patternID = serverDataList[i].pattern_id;


                if (raidBossPatternDataDic.ContainsKey(patternID))
                {
                    Constants.LogError("겹치는 데이터가 존재합니다 patternID = ", patternID);
                }
                else
                {
                    // The row object itself is stored, so the dictionary holds the same instance
                    // that ReadTable returned.
                    raidBossPatternDataDic.Add(patternID, serverDataList[i]);
                }
            }
        }

        /// <summary>
        /// Groups MonsterManageDataHelper rows by stage variant and monster position, pairing each
        /// with its MonsterInfoData. Unlike the other readers it never updates progress.
        /// </summary>
        private void readMonsterManageData(ref float progress)
        {
            var serverDataList = SQLiteManager.Instance.GameDatabase.ReadTable<MonsterManageDataHelper>();

            if (serverDataList == null)
                return;

            if (monsterManageDataPositionDic == null)
                monsterManageDataPositionDic = new Dictionary<MonsterManageInfo, Dictionary<int, MonsterManageData>>();

            monsterManageDataPositionDic.Clear();

            for (int i = 0; i < serverDataList.Count; i++)
            {
                if (serverDataList[i] == null)
                    continue;

                MonsterManageInfo info = new MonsterManageInfo(serverDataList[i].chapt, serverDataList[i].stage, serverDataList[i].quest_mode);
                int monsterPosition = serverDataList[i].monster_position;

                // An inner dictionary is created on the first row seen for a given chapter, stage
                // and quest mode.
                if (!monsterManageDataPositionDic.ContainsKey(info))
                {
                    monsterManageDataPositionDic.Add(info, new Dictionary<int, MonsterManageData>());
                }

                // A second row for the same position in the same variant is logged and discarded;
                // the first one stays.
                if (monsterManageDataPositionDic[info].ContainsKey(monsterPosition))
                {
                    Constants.LogError("중복된 데이터가 존재합니다 info = ", info, ", monsterPosition = ", monsterPosition);
                }
                else
                {
                    // Null when monster_id has no info entry; it is passed on to MonsterManageData
                    // as is.
                    MonsterInfoData monsterInfo = GetMonsterInfoData(serverDataList[i].monster_id);
                    monsterManageDataPositionDic[info].Add(monsterPosition, new MonsterManageData(monsterInfo, serverDataList[i]));
                }
            }
        }

        /// <summary>
        /// Returns the stored inner dictionary, not a copy, so callers that modify it change the
        /// manager's data; null when no rows matched the variant.
        /// </summary>
        public Dictionary<int, MonsterManageData> GetZoneManageDataPositionDic(byte chapterNum, byte stageNum,
            E_QuestMode questMode)
        {
            MonsterManageInfo info = new MonsterManageInfo(chapterNum, stageNum, questMode);

            if (!monsterManageDataPositionDic.ContainsKey(info))
                return null;

            return monsterManageDataPositionDic[info];
        }

        public MonsterAIData GetManageAIData(int num)
        {
            if (!monsterManageAIDataDic.ContainsKey(num))
                return null;

            return monsterManageAIDataDic[num];
        }

        public MonsterSkillData GetManageSkillData(int num)
        {
            if (!monsterManageSkillDataDic.ContainsKey(num))
                return null;

            return monsterManageSkillDataDic[num];
        }

        /// <summary>
        /// Looks up the monster's NameID and converts it with ToLanguageText; unknown ids give an
        /// empty string rather than null.
        /// </summary>
        public string GetMonsterNameByID(int monsterID)
        {
            if (!monsterManageInfoDataDic.ContainsKey(monsterID))
                return string.Empty;

            return monsterManageInfoDataDic[monsterID].NameID.ToLanguageText();
        }

        /// <summary>
        /// Linear scan over all monster info entries; returns the NameID of the first whose
        /// PrefabName matches exactly, in dictionary enumeration order, or 0 when none matches.
        /// </summary>
        public int GetMonsterNameByPrefabNameID(string prefabName)
        {
            foreach (var info in monsterManageInfoDataDic.Values)
            {
                if (info.PrefabName == prefabName)
                    return info.NameID;
            }

            return 0;
        }

        /// <summary>
        /// Also used during placement loading to attach info to each placed monster.
        /// </summary>
        public MonsterInfoData GetMonsterInfoData(int monsterID)
        {
            if (!monsterManageInfoDataDic.ContainsKey(monsterID))
                return null;

            return monsterManageInfoDataDic[monsterID];
        }

        public RaidBossPatternData GetRaidBossPatternData(int patterID)
        {
            if (!raidBossPatternDataDic.ContainsKey(patterID))
                return null;

            return raidBossPatternDataDic[patterID];
        }
    }
}
