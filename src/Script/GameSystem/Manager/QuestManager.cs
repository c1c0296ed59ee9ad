/*
 * Caches the player's quest progress from server replies and uses that cache to open the world map
 * for the different ways a quest can start. QUEST_INFO is requested only when no quest info is
 * cached; either way, one pending callback then runs, and it creates WorldMapUIManager with the
 * cached data. Each start path stores its arguments in a field first and clears them once the map
 * is built. If a reply names a leftover quest, the player is asked whether to load that quest's
 * scene and see its result. The class also keeps the main-mission state, daily-dungeon info and
 * two town actions.
 */
using System;
using System.Collections.Generic;
using Script.UI.Base;
using Script.UI.HiddenDungeon;
using Script.UI.MissionAssist;
using Sfs2X.Entities.Data;
using Script.UI.LevelUp;
using Script.UI.WorldMap;
using Script.GameSystem.Manager.Base;
using Script.Data.Quest;
using Script.Data.Manager;
using Script.UI.Town;
using Script.Data.MainMission;
using UniRx;
using UnityEngine;
using Script.UI.StageResult;
using Script.UI.TouchNotice;
using Script.UI.MessageBox;
using Script.Data.Enum;
using Script.Data.Item;

namespace Script.GameSystem.Manager
{
    /// <summary>
    /// クエスト情報を一括で管理するクラス
    /// </summary>
	public class QuestManager : BaseManager<QuestManager>
    {
        #region -------------------- 定数・列挙 --------------------
        #endregion


        #region -------------------- 構造体・クラス --------------------
        #endregion


        #region -------------------- 変数 --------------------
        /// <summary>
        /// Null means quest info was never received, so sendQuestInfo sends a request. It is also
        /// null after clearServerData. The free-buff properties read true while it is null.
        /// UseQuestBuff and UpdateQuestEnd create an empty instance, after which the next start
        /// path uses that instance without asking the server.
        /// </summary>
        private DCharQuestInfo questInfo = null;
        /// <summary>
        /// Holds one entry per chapter and quest mode, found by chapt_no and quest_mode. Per-stage
        /// arrays inside an entry are indexed by stage_no - 1.
        /// </summary>
        private List<DCharQuestDetail> detailQuestInfoList = null;
        // ダンジョンクエスト
        private int dailyDungeonStageNo = -1;
        /// <summary>
        /// With dailyDungeonStageNo at -1, no daily dungeon data has been received.
        /// SendDailyQuestInfo uses that value to choose between a request and replaying the cached
        /// pair.
        /// </summary>
        private long dailyDungeonEndTime = 0L;
        // 残りクエスト
        private int remainQuestID = 0;
        /// <summary>
        /// The leftover-quest fields are filled only when a QUEST_INFO reply contains key "3". A
        /// remainQuestID of 0, or one QuestDataManager cannot resolve, means there is no leftover
        /// quest. resetRemainQuest zeroes all of them.
        /// </summary>
        private short remainReward = 0;
        private List<DCharQuestReward> remainRewardList = null;
        /// <summary>
        /// Repacked from the leftover-quest values of the reply. It is handed unchanged to the
        /// stage result screen in showRemainReward.
        /// </summary>
        private SFSObject sfsObject_QusetEnd = null;
        // その他
        private EventDelegate.Callback onReceiveQuestInfo = null;
        /// <summary>
        /// Together with onReceiveQuestInfo, this forms a single pending request slot. A second
        /// start call before the reply arrives overwrites the first callback and flag.
        /// </summary>
        private bool isCheckRemain;
        private int customQuestID = 0;
        /// <summary>
        /// The next four fields carry the arguments of each start method. They are stored before
        /// sendQuestInfo and read by the matching private callback, which sets them back to null or
        /// 0 once the map UI is set up.
        /// </summary>
        private UniRx.Tuple<QuestDungeonType, bool> lastQuestInfo = null;
        private QuestData raidQuestInfo = null;
        private UniRx.Tuple<int, Action, Action> raidInviteInfo = null;
        private UniRx.Tuple<int, int, int, ISFSArray> raidPartyInfo = null;
        #endregion


        #region -------------------- プロパティ --------------------
        /// <summary>
        ///  メインミッション情報
        /// </summary>
        public MainMissionInfo mMainMissionInfo { get; private set; }

        /// <summary>
        /// デイリーダンジョンステージ番号
        /// </summary>
        public int DailyDungeonStageNo { get { return dailyDungeonStageNo; } }
        /// <summary>
        /// デイリーダンジョン終了時間
        /// </summary>
        public long DailyDungeonEndTime { get { return dailyDungeonEndTime; } }
        /// <summary>
        /// 無限の森ステージ番号
        /// </summary>
        public int InfinityNo { get; set; }
        /// <summary>
        /// 無限の森終了日時
        /// </summary>
        public long InfinityEndDt { get; set; }
        /// <summary>
        /// 隠れダンジョンキー
        /// </summary>
        public int HiddenDungeonKey { get; set; }

        /// <summary>
        /// 無料の予知攻撃が可能か
        /// </summary>
        public bool IsFreeBuffAttack { get { return questInfo != null ? questInfo.daily_buff_attack : true; } }
        /// <summary>
        /// 無料の予知防御が可能か
        /// </summary>
        public bool IsFreeBuffDefense { get { return questInfo != null ? questInfo.daily_buff_defense : true; } }
        /// <summary>
        /// 無料の予知体力が可能か
        /// </summary>
        public bool IsFreeBuffHealth { get { return questInfo != null ? questInfo.daily_buff_health : true; } }

        /// <summary>
        /// デイリー情報を受け取った際のコールバック
        /// </summary>
        public Action<int, long> onReceiveDailyQuestInfo { get; set; }

        /// <summary>
        /// メインミッション情報を受け取った際のコールバック
        /// </summary>
        public Action<MainMissionInfo> onUpdateMainMissionInfo { get; set; }
        /// <summary>
        /// メインミッションを放棄したか
        /// </summary>
        public bool IsMisisonGiveUp { get; set; }
        #endregion


        #region -------------------- Func --------------------

        /// <summary>
        /// ステージマネージャのイベントに登録を行う
        /// </summary>
        protected override void addEvent()
        {
            // 通信コールバック
            Protocol.QUEST_INFO.AddEvent(onQuestInfo);
            // The handlers must be attached before any Send call, or the replies would not reach
            // this cache.
            Protocol.DAILY_QUEST_INFO.AddEvent(onDailyQuestInfo);
            Protocol.RESULT_CHAR_DAILY_CALC.AddEvent(onResultCharDailyCalc);
            Protocol.MAIN_MISSION_REWARD.AddEvent(onMainMissionReward);
            Protocol.RESULT_MAIN_MISSION.AddEvent(onResultMainMission);

            // If StageManager does not exist yet, resetRemainQuest is not hooked up, and
            // leftover-quest data is then cleared only by UpdateQuestEnd or clearServerData.
            // resetRemainQuest takes a bool so that it fits this event's delegate.
            if (StageManager.Instance != null)
            {
                StageManager.Instance.OnReceiveQuestStart += resetRemainQuest;
            }

            // 隠れダンジョン
            _addTownAction(TownEvent.E_TownEvent.HiddenDungeon, showHiddenDungeonUI);
            // ミッションアシスト
            _addTownAction(TownEvent.E_TownEvent.MissionAssist, showMissionAssistUI);
        }

        /// <summary>
        /// ステージマネージャのイベントを削除を行う
        /// </summary>
        protected override void removeEvent()
        {
            // 通信コールバック
            Protocol.QUEST_INFO.RemoveEvent(onQuestInfo);
            // Detaches the same five handlers that addEvent attached.
            Protocol.DAILY_QUEST_INFO.RemoveEvent(onDailyQuestInfo);
            Protocol.RESULT_CHAR_DAILY_CALC.RemoveEvent(onResultCharDailyCalc);
            Protocol.MAIN_MISSION_REWARD.RemoveEvent(onMainMissionReward);
            Protocol.RESULT_MAIN_MISSION.RemoveEvent(onResultMainMission);

            if (StageManager.Instance != null)
            {
                // Mirrors the guarded subscription in addEvent.
                StageManager.Instance.OnReceiveQuestStart -= resetRemainQuest;
            }
        }

        /// <summary>
        /// サーバから取得したクエストクリアのデータをクリアする
        /// </summary>
        protected override void clearServerData()
        {
            // 受信情報のクリア
            questInfo = null;

            // The list is emptied and dropped, so onQuestInfo or UpdateQuestEnd builds a new one.
            if (detailQuestInfoList != null)
            {
                detailQuestInfoList.Clear();
                detailQuestInfoList = null;
            }

            // Restoring -1 makes the next SendDailyQuestInfo ask the server again rather than
            // replay stale values.
            dailyDungeonStageNo = -1;
            dailyDungeonEndTime = 0L;
            mMainMissionInfo = null;
            HiddenDungeonKey = 0;
            IsMisisonGiveUp = false;
            // ロビー遷移の際の、残りクエスト情報をクリア
            resetRemainQuest(true);
            // Resets the infinity forest values to their defaults of zero.
            InfinityNo = 0;
            InfinityEndDt = 0L;
        }

        /// <summary>
        /// クエスト情報の送信
        /// </summary>
        private void sendQuestInfo(EventDelegate.Callback onReceiveQuestInfo, bool isCheckRemain = true)
        {
            // Only one callback is remembered; it is invoked from updateReceiveQuestInfo.
            this.onReceiveQuestInfo = onReceiveQuestInfo;
            this.isCheckRemain = isCheckRemain;

            // When data is cached, the callback runs at once, inside this call, rather than after
            // a server reply.
            if (questInfo == null)
                Protocol.QUEST_INFO.Send(null);
            else
                updateReceiveQuestInfo();
        }

        /// <summary>
        /// デイリーダンジョンの情報取得リクエスト
        /// </summary>
        public void SendDailyQuestInfo()
        {
            // This is either a request or an immediate replay, so subscribers of
            // onReceiveDailyQuestInfo see the same (stage, end time) pair in both cases.
            if (dailyDungeonStageNo == -1)
                Protocol.DAILY_QUEST_INFO.Send(null);
            else
                CustomUtils.Execute(onReceiveDailyQuestInfo, dailyDungeonStageNo, dailyDungeonEndTime);
        }

        /// <summary>
        /// メインミッション報酬のリクエスト
        /// </summary>
        public void SendMainMissionReward()
        {
            // The request carries no payload; onMainMissionReward handles the reply.
            Protocol.MAIN_MISSION_REWARD.Send(null);
        }
        
        /// <summary>
        /// クエスト情報の取得
        /// </summary>
        private void onQuestInfo(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                // questInfo is replaced on each successful reply, so local changes made through
                // UseQuestBuff or UpdateQuestEnd are discarded.
                questInfo = new DCharQuestInfo(sfsObject.GetSFSObject("1"));

                // クエスト情報
                if (detailQuestInfoList == null)
                    detailQuestInfoList = new List<DCharQuestDetail>();
                else
                    detailQuestInfoList.Clear();

                // Without key "2", the detail list stays empty but not null.
                if (sfsObject.ContainsKey("2"))
                {
                    ISFSArray sfsArray = sfsObject.GetSFSArray("2");
                    int loopMax = sfsArray.Count;

                    for (int i = 0; i < loopMax; ++i)
                    {
                        detailQuestInfoList.Add(new DCharQuestDetail(sfsArray.GetSFSObject(i)));
                    }
                }

                // 残りクエスト情報
                if (sfsObject.ContainsKey("3"))
                {
                    // Without key "3", the leftover-quest fields keep their current values, which
                    // are zero after resetRemainQuest.
                    remainQuestID = sfsObject.GetInt("3");
                    remainReward = SFSObjectUtil.GetShort(sfsObject, "4");

                    // 残りクエスト報酬リスト
                    if (sfsObject.ContainsKey("5"))
                    {
                        ISFSArray sfsArray = sfsObject.GetSFSArray("5");
                        // The list is rebuilt only when key "5" exists. Otherwise the previous
                        // list, if any, is kept.
                        remainRewardList = new List<DCharQuestReward>(sfsArray.Count);
                        int loopMax = sfsArray.Count;

                        for (int i = 0; i < loopMax; ++i)
                        {
                            remainRewardList.Add(new DCharQuestReward(sfsArray.GetSFSObject(i)));
                        }
                    }

                    // 証明書用情報
                    int nActionType = SFSObjectUtil.GetInt(sfsObject, "6");
                    byte nContinueCount = SFSObjectUtil.GetByte(sfsObject, "7");
                    byte nRebornCount = SFSObjectUtil.GetByte(sfsObject, "8");
                    byte nAddSaint = SFSObjectUtil.GetByte(sfsObject, "9");
                    byte nSaintLevel = SFSObjectUtil.GetByte(sfsObject, "10");
                    // The values read from keys "3" and "6" to "10" are copied in order into a new
                    // object under keys "1" to "6".
                    sfsObject_QusetEnd = SFSObject.NewInstance();
                    sfsObject_QusetEnd.PutInt("1", remainQuestID);
                    sfsObject_QusetEnd.PutInt("2", nActionType);
                    sfsObject_QusetEnd.PutByte("3", nContinueCount);
                    sfsObject_QusetEnd.PutByte("4", nRebornCount);
                    sfsObject_QusetEnd.PutByte("5", nAddSaint);
                    sfsObject_QusetEnd.PutByte("6", nSaintLevel);
                }
                // Runs only after both caches are filled, so the pending callback sees a complete
                // state. On failure, only a message box is shown and the pending callback never
                // runs.
                updateReceiveQuestInfo();
            }
            else
                MessageBoxUIManager.ShowOK(rCode.Message);
        }

        /// <summary>
        /// デイリークエスト受信のコールバック
        /// </summary>
        private void onDailyQuestInfo(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                // The stage number is read as a byte and widened, so after success it falls in
                // 0–255 and is never the -1 sentinel.
                dailyDungeonStageNo = sfsObject.GetByte("1");
                dailyDungeonEndTime = sfsObject.GetLong("2");

                CustomUtils.Execute(onReceiveDailyQuestInfo, dailyDungeonStageNo, dailyDungeonEndTime);
            }
            else
                MessageBoxUIManager.ShowOK(rCode.Message);
        }

        /// <summary>
        /// クエスト挑戦回数リセットの結果受信
        /// </summary>
        private void onResultCharDailyCalc(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                // Clears every entry's daily counters in place. Clear counts and the list itself
                // are kept.
                if (detailQuestInfoList != null)
                {
                    int loopMax = detailQuestInfoList.Count;
                    for (int i = 0; i < loopMax; ++i)
                    {
                        detailQuestInfoList[i].ResetDailyCount();
                    }
                }

                // 予知の情報をリセットする
                if (questInfo != null)
                {
                    // Resets the daily buff flags that the IsFreeBuff properties read.
                    questInfo.ResetBuff();
                }
            }
            else
                MessageBoxUIManager.ShowOK(rCode.Message);
        }

        /// <summary>
        /// メインミッション報酬の受信
        /// </summary>
        private void onMainMissionReward(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                // The reply carries, in turn, a character update, the next mission ID, its
                // progress, its completion type and an array of gifts.
                var data = new CharUpdateData(sfsObject.GetSFSObject("1"));
                int missionID = sfsObject.GetInt("2");
                short progress = sfsObject.GetShort("3");
                byte compType = sfsObject.GetByte("4");

                ISFSArray sfsArray = sfsObject.GetSFSArray("5");
                // The gift list is sized to the array, and each element becomes one notice item.
                var giftList = new List<DGiftObject>(sfsArray.Count);
                for (int i = 0; i < sfsArray.Count; ++i)
                {
                    giftList.Add(new DGiftObject(sfsArray.GetSFSObject(i)));
                }

                // Updates the mission state and fires onUpdateMainMissionInfo before any notice
                // appears.
                SetMainMissionInfo(missionID, progress, compType);

                int before_level = data.PreLevel;
                // Without player data, after_level equals before_level, so no level-up is shown.
                // With PreLevel 10 and m_PlayerLevel 11, isLevelUp is true.
                int after_level = !SaveDataManager.IsPlayerData ? before_level : SaveDataManager.Instance.m_PlayerLevel;
                bool isLevelUp = before_level < after_level;
                // The level-up UI is created only inside the callback given to ShowImageNotice,
                // never directly from here.
                TouchNoticeUIManager.ShowImageNotice(giftList, () =>
                {
                    if (isLevelUp)
                    {
                        LevelUpUIManager.CreateUI();
                    }
                });
            }
            else
                MessageBoxUIManager.ShowOK(rCode.Message);
        }

        /// <summary>
        /// メインクエスト情報の受信（返り値から）
        /// </summary>
        private void onResultMainMission(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                // This reply has no mission ID, so the two-argument overload keeps the current
                // mission and updates only its progress and type.
                short progress = sfsObject.GetShort("1");
                byte compType = sfsObject.GetByte("2");

                setMainMissionInfo(progress, compType);
            }
            else
                MessageBoxUIManager.ShowOK(rCode.Message);
        }

        /// <summary>
        /// メインミッション情報の設定
        /// </summary>
        /// <param name="missionID">ミッションID</param>
        /// <param name="progress">進捗度</param>
        /// <param name="compType">ミッションタイプ</param>
        public void SetMainMissionInfo(int missionID, short progress, byte compType)
        {
            // Created on first use, so a mission reply received before any other mission data
            // still has an object to fill.
            if (mMainMissionInfo == null)
            {
                mMainMissionInfo = new MainMissionInfo();
            }
            mMainMissionInfo.SetMainMissionInfo(missionID, progress, compType);
            // Listeners are notified first, and the localized notice follows only when the mission
            // awaits its reward and the title scene is not loaded.
            CustomUtils.Execute(onUpdateMainMissionInfo, mMainMissionInfo);
            if (!LoadingManager.LevelIsTitle && mMainMissionInfo.CompleteType == E_CompleteType.StandByReward)
            {
                LocalUtil.ShowNotice(E_LocalizeKey.A1083);
            }
        }

        /// <summary>
        /// クエストの予知を使用した際の処理
        /// </summary>
        /// <param name="buffType">バフタイプ</param>
        public void UseQuestBuff(E_StageBuffType buffType)
        {
            // If no quest info was received yet, an empty one is created so the buff use is
            // recorded. That empty instance then stops sendQuestInfo from requesting QUEST_INFO.
            if (questInfo == null)
                questInfo = new DCharQuestInfo();

            questInfo.UseBuff(buffType);
        }

        /// <summary>
        /// 指定したクエストをクリアした際に情報を更新する
        /// </summary>
        public void UpdateQuestEnd(QuestData questData, byte starCount)
        {
            // Leftover-quest data is cleared first, even when questData is null and the method
            // returns early.
            resetRemainQuest(true);

            if (questData == null)
			{
                Constants.LogError("questData is Null");
                return;
            }

            if (questInfo == null)
                questInfo = new DCharQuestInfo();

            // 現在のクエスト情報を更新
            questInfo.UpdateQuestID(questData);

            if (questData.DungeonType == QuestDungeonType.MAIN)
            {
                // For the main dungeon, the count for chapter chapt_no sits at index chapt_no - 1.
                // Chapter 3 increments element 2. The list must already cover that chapter.
                List<byte> timeCircleCounts = questInfo.time_circle_count;
                timeCircleCounts[((int)questData.chapt_no) - 1]++;
            }
            else if (questData.DungeonType == QuestDungeonType.TIME_DUNGEON)
            {
                // For a time dungeon, the quest ID is mapped through the TIME_CIRCLE_MAIN_CHAPT
                // basis value, and that number minus one picks the flag to set.
                var baisInt = BasisType.TIME_CIRCLE_MAIN_CHAPT.GetInt(questData.quest_id);
                questInfo.time_circle_clear[baisInt - 1] = true;
            }

            if (detailQuestInfoList == null)
                detailQuestInfoList = new List<DCharQuestDetail>();

            // The chapter and mode pair identifies the entry, and quest_mode is compared as a
            // byte.
            DCharQuestDetail detailQuestInfo = (detailQuestInfoList.Count == 0) ? null : detailQuestInfoList.Find(a => a.chapt_no == questData.chapt_no && a.quest_mode == (byte)questData.quest_mode);

            // クエストの検索に失敗した = クリアしていないクエストのクリア
            if (detailQuestInfo == null)
            {
                // With no entry for this chapter and mode, a first clear creates the entry from
                // questData before counting.
                detailQuestInfo = new DCharQuestDetail(questData);
                detailQuestInfoList.Add(detailQuestInfo);
            }

            // The per-stage counters and stars are updated on the found or new entry.
            detailQuestInfo.UpdateCount(questData, starCount);
        }

        /// <summary>
        /// 指定したクエストをクリアした回数を返す
        /// </summary>
        public int GetCountOfClearQuest(QuestData data)
        {
            // A null quest gives 0 and logs an error.
            if (data == null)
            {
                Constants.LogError("QuestData is Null");
                return 0;
            }

            // Before QUEST_INFO arrives, the list is null, and the method returns 0 with an error
            // log.
            if (detailQuestInfoList == null)
            {
                Constants.LogError("detailQuestInfoList is Null");
                return 0;
            }

            // Here the stored byte is converted to E_QuestMode before the comparison, whereas
            // other lookups cast the mode to byte.
            DCharQuestDetail detailQuestInfo = detailQuestInfoList.Find(a => a.chapt_no == data.chapt_no && Constants.ToEnum<E_QuestMode>(a.quest_mode) == data.quest_mode);

            // With no entry, countNum is 0, so every stage gives 0.
            int countNum = (detailQuestInfo != null) ? detailQuestInfo.clear_count.Length : 0;
            int count = data.stage_no - 1;
            // stage_no 4 reads clear_count[3] when the array has more than 3 elements. stage_no 0
            // gives index -1 and returns 0.
            if (count >= 0 && count < countNum)
            {
                return detailQuestInfo.clear_count[count];
            }
            else
                return 0;
        }

        // ----------高レベル関数
        // クエスト開始
        private Action<WorldMapUIManager> onCreateWorldUI;
        public void StartQuest(Action<WorldMapUIManager> onCreateWorldUI = null)
        {
            // The callback is kept until startQuest builds the map, and is then cleared.
            this.onCreateWorldUI = onCreateWorldUI;
            sendQuestInfo(startQuest);
        }

        // コード内で指定したクエストを開始
        public void StartCustomQuest(int questID)
        {
            // startCustomQuest reads this ID once QUEST_INFO is available.
            this.customQuestID = questID;
            sendQuestInfo(startCustomQuest);
        }

        // 最後に遊んだクエストを開始
        public void StartLastQuest(QuestDungeonType dungeonType, bool isHardMission = false)
        {
            // A null type returns silently, with no log.
            if (dungeonType == null)
                return;

            // メインクエストではない場合
            if (dungeonType != QuestDungeonType.MAIN && dungeonType != QuestDungeonType.RAID_DUNGEON && dungeonType != QuestDungeonType.LEAGUE)
            {
                // Only main, raid and league dungeons can be resumed. Any other type is logged and
                // ignored.
                Constants.LogError("DungeonType is Wrong : dungeonType = ", dungeonType.Value);
                return;
            }

            // The pair goes to the world map unchanged as StartLastQuest's argument.
            lastQuestInfo = UniRx.Tuple.Create(dungeonType, isHardMission);
            sendQuestInfo(startLastQuest);
        }

        // 前回プレイした無限の森から開始
        public void StartInfinityForest()
        {
            // Has no stored arguments; the map itself starts the infinity forest.
            sendQuestInfo(startInfinityQuest);
        }

        // レイドクエストを開始
        public void StartRaidQuest(QuestData raidQuestInfo)
        {
            // Cleared in startRaidQuest after the map receives it.
            this.raidQuestInfo = raidQuestInfo;
            sendQuestInfo(startRaidQuest);
        }

        // レイドパーティを始められるかを確認する
        public void CheckStartRaidParty(int questID, Action accept, Action reject)
        {
            // Passing false skips the leftover-quest prompt, so the accept or reject decision runs
            // right after quest info is ready.
            this.raidInviteInfo = UniRx.Tuple.Create(questID, accept, reject);
            sendQuestInfo(checkStartRaid, false);
        }

        // レイドパーティを始める
        public void StartRaidParty(int roomIndex, int myIndex, ISFSArray otherCharacters)
        {
            // The quest ID comes from the town window's invite data. Without a TownUIManager it
            // stays 0, and the party start is abandoned.
            int raidQuestID = (TownUIManager.Instance != null) ? TownUIManager.Instance.GetWindow<TownWindow>().GetInviteData.questID : 0;

            if (raidQuestID == 0)
            {
                Constants.LogError("RaidQuestID is Zero");
                return;
            }

            // The room index, the player's own index, the quest ID and the other characters are
            // bundled for startRaidParty. This path also skips the leftover-quest prompt.
            this.raidPartyInfo = UniRx.Tuple.Create(roomIndex, myIndex, raidQuestID, otherCharacters);
            sendQuestInfo(startRaidParty, false);
        }

        // タイムサークルの情報をリセットする
        public void ResetTimeCircleData()
        {
            // Does nothing before quest info exists.
            if (questInfo != null)
            {
                questInfo.ResetTimeCircile();
            }
        }

        /// <summary>
        /// メインミッション情報の設定
        /// </summary>
        /// <param name="progress">進捗度</param>
        /// <param name="compType">ミッションタイプ</param>
        private void setMainMissionInfo(short progress, byte compType)
        {
            // Same flow as SetMainMissionInfo, but the existing mission ID is kept.
            if (mMainMissionInfo == null)
            {
                mMainMissionInfo = new MainMissionInfo();
            }
            mMainMissionInfo.SetMainMissionInfo(progress, compType);
            CustomUtils.Execute(onUpdateMainMissionInfo, mMainMissionInfo);
            if (!LoadingManager.LevelIsTitle && mMainMissionInfo.CompleteType == E_CompleteType.StandByReward)
            {
                LocalUtil.ShowNotice(E_LocalizeKey.A1083);
            }
        }

        /// <summary>
        /// Town action: it returns false to decline and true once it has opened its UI. When that
        /// UI is destroyed, it calls _executeTownAction so the next town action can run.
        /// </summary>
        private bool showHiddenDungeonUI()
        {
            // A tutorial counts as active only when TutorialManager exists and NowTutorial is not
            // NONE. With no manager, there is no tutorial.
            var tutorial = (NonCreateSingleton<TutorialManager>.Instance != null) ? !(NonCreateSingleton<TutorialManager>.Instance.NowTutorial == E_TutorialType.NONE) : false;
            if (tutorial)
            {
                return false;
            }

            if (HiddenDungeonKey == 0)
            {
                return false;
            }

            // The key is handed to the UI and zeroed inside the creation callback. If it kept its
            // value, this action would return true again after the UI closed.
            HiddenDungeonUIManager.CreateUI((instance) =>
            {
                instance.onDestroyUI = _executeTownAction;
                instance.SetHiddenDungeonKey(HiddenDungeonKey);
                // キーを飛ばさないとループする
                HiddenDungeonKey = 0;
            });
            // Clearing the give-up flag makes showMissionAssistUI decline until the flag is set
            // again.
            IsMisisonGiveUp = false;

            return true;
        }

        /// <summary>
        /// Same pattern as the hidden dungeon action, but it opens only after the main mission was
        /// given up.
        /// </summary>
        private bool showMissionAssistUI()
        {
            var tutorial = (NonCreateSingleton<TutorialManager>.Instance != null) ? !(NonCreateSingleton<TutorialManager>.Instance.NowTutorial == E_TutorialType.NONE) : false;
            if (tutorial)
            {
                return false;
            }

            if (!IsMisisonGiveUp)
            {
                return false;
            }

            // The flag is cleared only once the UI exists, so the assist screen opens once per
            // give-up.
            MissionAssistUIManager.CreateUI((instance) =>
            {
                instance.onDestroyUI = _executeTownAction;
                IsMisisonGiveUp = false;
            });
            return true;
        }

        /// <summary>
        /// マップ情報の更新
        /// </summary>
        private void updateReceiveQuestInfo()
        {
            // 次回アクセス時に別のタイムサークルが開放されていたとしても、最初に戻すような処理を入れない

            // 残りクエストを確認する場合
            if (isCheckRemain)
                receiveQuestInfo(onReceiveQuestInfo);
            else
            {
                // Without the leftover check, the pending callback runs directly. A null callback
                // is skipped.
                if (onReceiveQuestInfo != null)
                    onReceiveQuestInfo();
            }
        }

        /// <summary>
        /// 残りクエストの通知とワールドマップ描画の切替処理
        /// </summary>
        private void receiveQuestInfo(EventDelegate.Callback callBack)
        {
            // A missing QuestDataManager or an unknown ID gives null, which counts as having no
            // leftover quest.
            QuestData data = QuestDataManager.Instance != null ? QuestDataManager.Instance.GetQuest(remainQuestID) : null;

            // 残りクエストがない場合
            if (data == null)
            {
                // With nothing left over, the normal start flow continues at once.
                if (callBack != null)
                    callBack();
                return;
            }

            // シーンを切り替えて報酬ウィンドウ表示

            EventDelegate.Callback anset = () =>
            {
                // マップの削除を行う
                LoadingManager.OnLoadingEnd += destroyTownUI;
                // These handlers are attached before LoadLevel, so this scene load destroys the
                // town UI, places the player, and then shows the result on fade-out.
                LoadingManager.OnLoadingEnd += setPlayerPosition;
                LoadingManager.OnFadeOutEnd += showRemainReward;

                // クエスト開始
                LoadingManager.Instance.LoadLevel(data.SceneName, E_FADE_EFFECT.FadeInOut, false, false);
            };

            // メッセージボックスの表示
            string message = LocalUtil.ToText(E_LocalizeKey.A1121);
            string okButton = LocalUtil.ToText(E_LocalizeKey.A1123);

            // The scene-load closure and the original callBack are passed as the dialog's two
            // choice actions. Which path runs therefore depends on the player's answer.
            MessageBoxUIManager.ShowYesNo(message, anset, callBack, okButton, null, (instance) => instance.SetSubDesc(LocalUtil.ToText(E_LocalizeKey.A1122)), true);
        }

        /// <summary>
        /// 町UIの破棄コールバック用
        /// </summary>
        private void destroyTownUI()
        {
            // Runs on loading end, once the quest scene replaces the town.
            TownUIManager.DestroyUI(null);
        }

        /// <summary>
        /// リザルト表示関数（マップ表示のコールバック用）
        /// </summary>
        private void showRemainReward()
        {
            // The leftover fields are read at fade-out end, so clearing them between the dialog
            // and this point would pass zeros and nulls to the result screen.
            StageResultUIManager.CreateUI((instance) => instance.SetQuestInfo(remainQuestID, remainReward, remainRewardList, sfsObject_QusetEnd));
        }

        /// <summary>
        /// プレイヤーの位置設定（シーン切り替え時のコールバック用）
        /// </summary>
        private void setPlayerPosition()
        {
            // Each missing piece (the manager, the player transform or the tagged object) ends the
            // method with the position unchanged.
            if (CharacterManager.Instance == null)
                return;

            // プレイヤーキャラクターが見つからない場合
            if (CharacterManager.Instance.PlayerTransform == null)
                return;

            // プレイヤーの配置場所（GameObjectの位置を取得）
            GameObject positionObject = GameObject.FindWithTag("PlayerPosition");
            // GameObjectが見つからない場合（ほとんどありえない）
            if (positionObject == null)
                return;

            // キャラクターの位置設定
            CharacterManager.Instance.PlayerTransform.position = positionObject.transform.position;
        }

        /// <summary>
        /// 残りクエストのクリア
        /// </summary>
        private void resetRemainQuest(bool isSuccess)
        {
            // Only true clears the fields. False, as a bool from OnReceiveQuestStart, leaves the
            // leftover-quest data in place.
            if (isSuccess)
            {
                remainQuestID = 0;
                remainReward = 0;

                if (remainRewardList != null)
                    remainRewardList.Clear();

                remainRewardList = null;
                sfsObject_QusetEnd = null;
            }
        }

        /// <summary>
        /// クエストの開始
        /// </summary>
        private void startQuest()
        {
            // The caller's callback receives the map before SetQuestInfo runs.
            WorldMapUIManager.CreateUI(instance =>
            {
                CustomUtils.Execute(onCreateWorldUI, instance);
                instance.SetQuestInfo(questInfo, detailQuestInfoList);
                onCreateWorldUI = null;
            });
        }

        /// <summary>
        /// コードで指定したクエストの開始
        /// </summary>
        private void startCustomQuest()
        {
            // An unknown custom ID opens no map, and customQuestID keeps its value.
            var customQuest = QuestDataManager.Instance.GetQuest(customQuestID);
            if (customQuest == null)
            {
                return;
            }

            WorldMapUIManager.CreateUI(instance =>
            {
                instance.SetQuestInfo(questInfo, detailQuestInfoList);
                instance.StartCusomQuest(customQuest);
                customQuestID = 0;
            });
        }

        /// <summary>
        /// 最後に遊んだクエストの開始
        /// </summary>
        private void startLastQuest()
        {
            // Without a stored last-quest pair, nothing is opened.
            if (lastQuestInfo == null)
                return;

            WorldMapUIManager.CreateUI(instance =>
            {
                instance.SetQuestInfo(questInfo, detailQuestInfoList);
                instance.StartLastQuest(lastQuestInfo);
                lastQuestInfo = null;
            });
        }

        /// <summary>
        /// 無限の森の開始
        /// </summary>
        private void startInfinityQuest()
        {
            // Each entry to the forest opens a new map with the cached quest data.
            WorldMapUIManager.CreateUI(instance =>
            {
                instance.SetQuestInfo(questInfo, detailQuestInfoList);
                instance.StartInfinityQuest();
            });
        }

        /// <summary>
        /// レイドクエストの開始
        /// </summary>
        private void startRaidQuest()
        {
            // A null raid quest means nothing was requested, and no map is created.
            if (raidQuestInfo == null)
            {
                return;
            }

            WorldMapUIManager.CreateUI(instance =>
            {
                instance.SetQuestInfo(questInfo, detailQuestInfoList);
                instance.StartRaidQuest(raidQuestInfo);
                raidQuestInfo = null;
            });
        }

        /// <summary>
        /// レイドパーティが始められるかの確認
        /// </summary>
        private void checkStartRaid()
        {
            // Without stored invite data, neither action can run, so the method only logs.
            if (raidInviteInfo == null)
            {
                Constants.LogError("raidInviteInfo is Null");
                return;
            }

            // Exactly one of accept (Item2) or reject (Item3) runs, and then the invite data is
            // dropped.
            int questID = raidInviteInfo.Item1;

            if (isCheckRaidQuest(questID))
            {
                CustomUtils.Execute(raidInviteInfo.Item2);
            }
            else
            {
                CustomUtils.Execute(raidInviteInfo.Item3);
            }

            raidInviteInfo = null;
        }

        /// <summary>
        /// 挑戦料金を支払えるか、クエストを始められる状態にあるか確認する
        /// </summary>
        /// <param name="questID">確認したいレイドクエストのID</param>
        private bool isCheckRaidQuest(int questID)
        {
            // Refuses the start when the quest data is unknown, the battle point check fails,
            // daily entries are used up, or a paid entry is needed and Dia is short.
            QuestData questData = QuestDataManager.Instance.GetQuest(questID);
            if (questData == null)
            {
                Constants.LogError("QuestDaia is Null : questID = ", questID);
                return false;
            }

            // The quest's battle_point must pass CustomUtils.BPCheck before any entry count is
            // checked.
            if (!CustomUtils.BPCheck(questData.battle_point))
            {
                Constants.LogError("BattlePoint is Low");
                return false;
            }

            int count = (detailQuestInfoList != null) ? detailQuestInfoList.Count : 0;
            // This uses the same chapter and mode lookup as UpdateQuestEnd. With no detail data,
            // today's count stays 0.
            DCharQuestDetail detailQuestInfo = (count == 0) ? null : detailQuestInfoList.Find(data => data.chapt_no == questData.chapt_no && data.quest_mode == (byte)questData.quest_mode);

            // 今日の挑戦回数
            int dailyCount = 0;

            if (detailQuestInfo != null)
            {
                int countNum = (detailQuestInfo.clear_count != null) ? detailQuestInfo.clear_count.Length : 0;
                // stage_no - 1 selects this stage's daily count. An index outside the bound leaves
                // the count at 0.
                int index = questData.stage_no - 1;

                if (index >= 0 && index < countNum)
                {
                    dailyCount = detailQuestInfo.daily_count[index];
                }
            }

            int raidDialyCount = BasisType.RAID_DAILY_JOIN.GetInt(-1);
            int vipRaidDailyCount = (VIPManager.Instance != null) ? VIPManager.Instance.RaidModeEntranceCount : 0;
            // With 2 free entries and 1 VIP entry, the total is 3. A count of 3 or more is refused
            // with a notice. A count of 0 or 1 passes for free. A count of 2 is a paid entry,
            // checked against the Dia cost.
            int raidTotalCount = raidDialyCount + vipRaidDailyCount;

            // 最大参加回数以上になっていないか
            if (dailyCount >= raidTotalCount)
            {
                LocalUtil.ShowNotice(E_LocalizeKey.A741);
                return false;
            }
            // 無料参加回数以下の場合
            else if (dailyCount < raidDialyCount)
            {
                return true;
            }
            // 有料参加回数内の場合

            E_CoinType type = E_CoinType.Dia;
            // The player's Dia balance must be at least the VIP_DAILY_JOIN_DIA value, or a notice
            // is shown and the start refused.
            int dia = CustomUtils.GetCoin(type);
            int vipRaidCost = BasisType.VIP_DAILY_JOIN_DIA.GetInt(-1);

            // ダイヤが足りない場合
            if (dia < vipRaidCost)
            {
                LocalUtil.ShowNotice(E_LocalizeKey.A868);
                return false;
            }

            return true;
        }

        /// <summary>
        /// レイドパーティ開始
        /// </summary>
        private void startRaidParty()
        {
            // Without stored party info, no map is created.
            if (raidPartyInfo == null)
            {
                return;
            }

            WorldMapUIManager.CreateUI((instance) =>
            {
                // The whole tuple goes to the map unchanged, and it is then cleared so a later
                // call cannot reuse it.
                instance.SetQuestInfo(questInfo, detailQuestInfoList);
                instance.StartRaidParty(raidPartyInfo);
                raidPartyInfo = null;
            });
        }

        #endregion


        #region -------------------- イベント --------------------
        #endregion
    }
}
