/*
 * Runs a single-player stage session from request to end: it checks entry costs, sends the start
 * request to the server, and when the server answers it sets up the stage, spawns any supporter,
 * builds the battle UI and loads the stage scene. While a stage runs it listens to player attacks,
 * hits, HP and death and to monster deaths. It turns these into combo count, fever gauge, dropped
 * gold, play time, time stars and hard-mode mission results, and reports each change through its
 * public callbacks. The timed coroutines advance on real time only while isProgressTime allows, so
 * TimePause and the boss cut scene freeze them together. init runs before each start to clear the
 * previous run's fever, timer, gains and supporter, and OnMissionEnd detaches the player handlers
 * that startMission attached.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using Script.Data.Enum;
using Script.Data.Manager;
using Script.Data.Quest;
using Script.UI.Battle;
using Script.UI.Base;
using Script.UI.CashShop;
using Script.UI.MessageBox;
using Script.UI.Notice;
using Script.UI.StageResult;
using Script.UI.Town;
using Script.UI.WorldMap;
using Sfs2X.Entities.Data;
using UnityEngine;

#endregion

namespace Script.GameSystem.Manager
{
    public class StageManager : NonCreateSingleton<StageManager>
    {
        /// <summary>
        /// Signature of OnReceiveQuestStart; listeners get only the server's success flag.
        /// </summary>
        public delegate void ReceiveQuestStartDel(bool isSuccess);
        #region Field

        private GameObject myGameObject;
        /// <summary>
        /// Backing field of TimePause; isProgressTime reads it, so true freezes play time, combo
        /// expiry, the fever gauge animation and fever mode at once.
        /// </summary>
        private bool timePause;
        
        /// <summary>
        /// Invoked by both start-response handlers after the server accepts, before startMission
        /// attaches player handlers and before the battle UI exists.
        /// </summary>
        public Action OnMissionStart;
        /// <summary>
        /// endMission is subscribed in addEvent, so invoking this also detaches player handlers and
        /// clears the stage buff; OnLevelWasLoaded invokes it when the title or town loads.
        /// </summary>
        public Action OnMissionEnd;
        /// <summary>
        /// Called with the success flag at the top of both the QUEST_START and
        /// INFINITY_FOREST_START response handlers, ahead of any other handling.
        /// </summary>
        public ReceiveQuestStartDel OnReceiveQuestStart;

        /// <summary>
        /// Quest of the current or last started stage; it is set before the request goes out so the
        /// response handlers can read it, and it is kept after the stage ends.
        /// </summary>
        public QuestData mQuestData { get; private set; }

        public bool TimePause
        {
            get { return timePause; }
            set
            {
                Constants.LogWarning("Time Pause: ", value);
                timePause = value;
            }
        }

        /// <summary>
        /// Pooled handles for the start, aura and end fever effects, kept so a new fever, FeverOff
        /// or the boss cut scene can return them to idle or pause them.
        /// </summary>
        private EffectPoolManager.EffectObject objStartFever;
        private EffectPoolManager.EffectObject objFever;
        private EffectPoolManager.EffectObject objEndFever;

        #endregion

        #region Property

        #region Combo

        /// <summary>
        /// Length of the current attack chain: each attack adds one and the combo coroutine drops
        /// it to 0 after 2 seconds of progress time without an attack; fever() adds its current
        /// value to feverPoint.
        /// </summary>
        private int comboCount = 0;
        public Action<int> onCombo { get; set; }

        #endregion

        #region Fever

        /// <summary>
        /// Fever score where 1000 fills the gauge; for example, combos of 1, 2 and 3 add 1 + 2 + 3
        /// = 6 points.
        /// </summary>
        private int feverPoint = 0;
        /// <summary>
        /// Gauge shown to listeners, from 0 to 1: showFeverPoint moves it toward feverPoint / 1000,
        /// and feverMode drains it from 1 to 0.
        /// </summary>
        private float virtualFeverPoint = 0f;

        public Action<float> onFever { get; set; }

        private bool isFeverReady = false;
        public Action<bool> onFeverReady { get; set; }

        /// <summary>
        /// This setter, like pIsFeverStart, pIsFeverMode and pIsBossCutScene, returns early when
        /// the value is unchanged, so listeners fire only on real transitions.
        /// </summary>
        private bool pIsFeverReady
        {
            get { return isFeverReady; }
            set
            {
                if (isFeverReady == value) return;

                isFeverReady = value;
                onFeverReady.Execute(isFeverReady);
            }
        }

        private bool isFeverStart = false;
        public Action<bool> onFeverStart { get; set; }

        private bool pIsFeverStart
        {
            get { return isFeverStart; }
            set
            {
                if (isFeverStart == value) return;

                isFeverStart = value;
                onFeverStart.Execute(isFeverStart);
            }
        }

        private bool isFeverMode = false;
        /// <summary>
        /// addEvent subscribes startFeverMode here, so character fever stats and camera shake
        /// follow each change of fever mode.
        /// </summary>
        public Action<bool> onFeverMode { get; set; }

        private bool pIsFeverMode
        {
            get { return isFeverMode; }
            set
            {
                if (isFeverMode == value) return;

                isFeverMode = value;
                onFeverMode.Execute(isFeverMode);
            }
        }

        #endregion

        #region StageBuff

        /// <summary>
        /// Buffs chosen in StartMission, stored only after every check passes so the response
        /// handler consumes the same set; endMission sets it back to None.
        /// </summary>
        private E_StageBuffType stageBuffType = E_StageBuffType.None;

        public E_StageBuffType StageBuffType
        {
            get { return stageBuffType; }
        }

        #endregion

        #region Gain

        private int gainGold = 0;
        private int gainItemCount = 0;
        /// <summary>
        /// Gold cap read from the quest start response; GainGold never exceeds it and dropCalcGold
        /// scales coin values from it.
        /// </summary>
        private int maxDropGold = 0;

        public bool IsHiddenStage { get; private set; }

        public Action<int> onGainGold { get; set; }
        public Action<int> onGainItem { get; set; }

        public int GainGold
        {
            private set
            {
                // Clamp to the cap; for example, with a cap of 500, a gain of 480 plus 50 stores
                // 500, and a later add that still yields 500 fires no callback.
                int gold = (value >= maxDropGold) ? maxDropGold : value;
                if (gainGold == gold) return;
                gainGold = gold;
                onGainGold.Execute(gainGold);
            }
            get { return gainGold; }
        }

        public int GainItemCount
        {
            private set
            {
                // Not capped; the callback fires once per changed value.
                if (gainItemCount == value) return;
                gainItemCount = value;
                onGainItem.Execute(gainItemCount);
            }
            get { return gainItemCount; }
        }

        /// <summary>
        /// Counted only for deaths that pass the checks in onMonsterDie, so raid and
        /// infinity-dungeon kills are not counted.
        /// </summary>
        public int MonsterKillCount { get; private set; }

        #endregion

        /// <summary>
        /// Read from the quest start response.
        /// </summary>
        public int MaxDropItemCount { get; private set; }

        // 도전의 탑
        public DCharBattleInfo TrialTowerBattleInfo { get; private set; }
        public int TrialTowerSeq { get; private set; }

        #region Boss Cut Scene

        private bool isBossCutScene = false;
        public Action<bool> onBossCutScene { get; set; }

        private bool pIsBossCutScene
        {
            get { return isBossCutScene; }
            set
            {
                if (isBossCutScene == value) return;

                isBossCutScene = value;
                onBossCutScene.Execute(isBossCutScene);
            }
        }

        #endregion

        private Transform tf_Player;

        /// <summary>
        /// This getter and the three below fetch from CharacterManager only while the cache is
        /// null; Unity's overloaded null test makes a destroyed object count as null, so a new
        /// player is picked up on the next access.
        /// </summary>
        private Transform TF_Player
        {
            get
            {
                if (tf_Player == null && CharacterManager.Instance != null)
                    tf_Player = CharacterManager.Instance.PlayerTransform;
                return tf_Player;
            }
        }

        private PlayerAttack playerAttack;

        private PlayerAttack mPlayerAttack
        {
            get
            {
                if (playerAttack == null && CharacterManager.Instance != null)
                {
                    GameObject cacheGO = CharacterManager.Instance.Player;
                    if (cacheGO)
                        playerAttack = cacheGO.GetComponent<PlayerAttack>();
                }
                return playerAttack;
            }
        }

        private PlayerHealth playerHealth;

        private PlayerHealth mPlayerHealth
        {
            get
            {
                if (playerHealth == null && CharacterManager.Instance != null)
                    playerHealth = CharacterManager.Instance.m_PlayerHealth;
                return playerHealth;
            }
        }

        private CharacterStatus characterStatus;

        private CharacterStatus mCharacterStatus
        {
            get
            {
                if (characterStatus == null && CharacterManager.Instance != null)
                    characterStatus = CharacterManager.Instance.m_CharacterStatus;
                return characterStatus;
            }
        }

        /// <summary>
        /// Seconds of real time counted by startTime while progress was allowed; compared with the
        /// star limits when the last boss dies.
        /// </summary>
        public double PlayTime { get; private set; }
        /// <summary>
        /// Cleared to 0 by init and set to 1, 2 or 3 only when the last boss of a stage dies.
        /// </summary>
        public byte CountOfTimeStar { get; private set; }

        #region Mission Info

        /// <summary>
        /// Hard-mode mission trackers created once and reused: each stage's fade-in either
        /// re-initializes them with the quest's limits or resets them, and the IsClear properties
        /// below read their results.
        /// </summary>
        private MissionFeverInfo missionFeverInfo = new MissionFeverInfo();
        private MissionHPInfo missionHPInfo = new MissionHPInfo();
        private MissionHitCountInfo missionHitCountInfo = new MissionHitCountInfo();
        
        public bool IsClearMissionFever { get { return missionFeverInfo.IsSuccess; } }
        public bool IsClearMissionHP { get { return missionHPInfo.IsSuccess; } }
        public bool IsClearMissionHit { get { return missionHitCountInfo.IsSuccess; } }

        #endregion

        #endregion

        #region Initialize

        /// <summary>
        /// The subscriptions made here last for the object's lifetime; OnDestroy removes the same
        /// set.
        /// </summary>
        private void Awake()
        {
            myGameObject = gameObject;
            addEvent();
        }

        private void OnDestroy()
        {
            removeEvent();
        }

        /// <summary>
        /// When leaving for the title or town this ends the mission, shuts fever off with a reset,
        /// stops the play timer and unpauses the game; TimePause is cleared on every scene load,
        /// stage scenes included.
        /// </summary>
        private void OnLevelWasLoaded(int level)
        {
            if (LoadingManager.LevelIsTitle || LoadingManager.LevelIsTown)
            {
                OnMissionEnd.Execute();
                FeverOff(true);
                StopCoroutine("startTime");
                CharacterManager.Instance.GamePause(false);
            }

            TimePause = false;
        }

        /// <summary>
        /// Besides external sources, this hooks the manager's own callbacks, so internal reactions
        /// (fever stats, cut-scene pausing, mission teardown) run alongside outside listeners.
        /// </summary>
        private void addEvent()
        {
            StageMonster.OnMonsterDie += onMonsterDie;
            onFeverMode += startFeverMode;
            onBossCutScene += startBossCutScene;
            OnMissionEnd += endMission;
            
            Protocol.QUEST_START.AddEvent(onReceiveQuestStart);
            Protocol.INFINITY_FOREST_START.AddEvent(onReceiveInfinityQuestStart);
        }

        private void removeEvent()
        {
            StageMonster.OnMonsterDie -= onMonsterDie;
            onFeverMode -= startFeverMode;
            onBossCutScene -= startBossCutScene;
            OnMissionEnd -= endMission;
            
            Protocol.QUEST_START.RemoveEvent(onReceiveQuestStart);
            Protocol.INFINITY_FOREST_START.RemoveEvent(onReceiveInfinityQuestStart);
        }

        /// <summary>
        /// Per-stage reset, called by every start path; StartMission calls it only after its checks
        /// pass, so a rejected attempt leaves the current state untouched.
        /// </summary>
        private void init()
        {
            if (mPlayerHealth != null)
            {
                mPlayerHealth.BarrierHealth = 0;
                mPlayerHealth.UpdateStatus(true);
            }

            FeverOff(true);
            StopCoroutine("startTime");
            TimePause = false;

            // Goes through the GainGold clamp; 0 is stored as 0 for any non-negative cap.
            GainGold = 0;
            GainItemCount = 0;
            PlayTime = 0;
            CountOfTimeStar = 0;

            // Removes a supporter left from the previous stage before a new one can be created in
            // the response handler.
            destroyAIPlayer();

            // 이펙트 인게임 사용량에 따른 Ready값 조절 요청
            if (EffectPoolManager.Instance != null)
            {
                // Pre-warms effect pools with the counts given; the hit effect name is built
                // through the player's job class rule.
                EffectPoolManager.Instance.AddIdleEffect(CharacterManager.Instance.CharacterJob.GetClassRule("EF_Mon_Hit_", string.Empty), 10);
                EffectPoolManager.Instance.AddIdleEffect("Damage Font", 10);
                EffectPoolManager.Instance.AddIdleEffect("Critical Font", 10);
                EffectPoolManager.Instance.AddIdleEffect("EF_Mon_Death", 10);
                EffectPoolManager.Instance.AddIdleEffect("EF_MonBorn2", 1);
                EffectPoolManager.Instance.AddIdleEffect("EF_MonBorn_Normalmob2", 6);
            }
        }

        #endregion

        #region Start Mission

        /// <summary>
        /// Loads the quest, resets stage state and asks MultiDungeonManager to create a room for
        /// userMaxCount players; returns true once the request is sent.
        /// </summary>
        public bool CreateRaidDungeonRoom(int questID, int userMaxCount)
        {
            //현재 선택된 퀘스트 ID
            mQuestData = QuestDataManager.Instance.GetQuest(questID);

            init();

            MultiDungeonManager.Instance.SendCreateRaidDungeonRoom(mQuestData.quest_id, userMaxCount);

            return true;
        }

        public void StartRaid(int questID)
        {
            init();

            mQuestData = QuestDataManager.Instance.GetQuest(questID);

            // The lambda reads mQuestData when the fade-out ends, so it plays the BGM of whichever
            // quest is current at that moment.
            LoadingManager.OnFadeOutEnd += delegate { SoundManager.Instance.PlayBgm(mQuestData.BGMPath); };
            // The raid's battle screen, shown as the dungeon's scene comes in, as for a stage.
            BattleUIManager.CreateUI(instance =>
            {
                instance.SetVisible(false);
                // A raid has no supporter, so the accompany window gets null.
                instance.GetWindow<BattleAccompanyWindow>().SetAccompanyMode(null);
                // The world map and town UIs are removed and the battle UI is shown only when the
                // fade-in ends; its windows are initialized when loading ends.
                LoadingManager.OnFadeInEnd += delegate { WorldMapUIManager.DestroyUI(); TownUIManager.DestroyUI(); instance.SetVisible(true); };
                LoadingManager.OnLoadingEnd += delegate { instance.InitWindow(); };
            });
            
            ADBrixManager.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.EnterRaid);
            ADBrixManager.Instance.retention(ADBrixManager.ADBrixRetention.BeginRaid);
        }

        /// <summary>
        /// Resets stage state and sends the league start with the retry flag as 1 or 0, the battle
        /// cid and battleGame; onPlayerDie ignores deaths while a league level is loaded.
        /// </summary>
        public void StartLeague(bool isBattleRetry, int battle_cid, byte battleGame)
        {
            init();

            SFSObject obj = SFSObject.NewInstance();
            obj.PutByte("1", (byte)(isBattleRetry ? 1 : 0));
            obj.PutInt("2", battle_cid);
            obj.PutByte("3", battleGame);
            Protocol.LEAGUE_BATTLE_START.Send(obj);
            
            ADBrixManager.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.EnterPlayerVSPlayer);
            ADBrixManager.Instance.retention(ADBrixManager.ADBrixRetention.BeginPlayerVSPlayer);
        }

        /// <summary>
        /// Resolves the ID and logs then returns false when the quest manager is missing or the ID
        /// is unknown; otherwise defers to the QuestData overload.
        /// </summary>
        public bool StartMission(int questID, E_StageBuffType buffType, int fuid = 0, int fcid = 0)
        {
            QuestData qData = (QuestDataManager.Instance != null) ? QuestDataManager.Instance.GetQuest(questID) : null;
            
            if (qData == null)
            {
                Constants.LogError("QuestData is Null : questID = ", questID);
                return false;
            }

            return StartMission(qData, buffType, fuid, fcid);
        }

        /// <summary>
        /// Returns false when a check rejects the start (weapon, AP, BP, diamonds), showing a
        /// message where the code does; true means only that the request was sent, and the stage is
        /// set up later in the response handler. mQuestData is replaced before the AP, BP and
        /// diamond checks, so it changes even if one of them rejects.
        /// </summary>
        public bool StartMission(QuestData questData, E_StageBuffType buffType, int fuid = 0, int fcid = 0)
        {
            Constants.Log("StartMission : buffType=", buffType, ", fuid=", fuid, ", fcid=", fcid);
            if (InventoryManager.Instance.GetEquipItem(ItemPos.WEAPON) == null)
            {
                MessageBoxUIManager.ShowOK(LocalUtil.ToText(E_LocalizeKey.A403));
                return false;
            }

            //현재 선택된 퀘스트 ID
            mQuestData = questData;

            // A stage with action_point 0 skips this check; otherwise a shortfall offers to open
            // the action point shop and the start is refused.
            if (mQuestData.action_point > 0 && mQuestData.action_point > ActionPointManager.Instance.CurrentAP)
            {
                MessageBoxUIManager.ShowYesNo(LocalUtil.ToText(E_LocalizeKey.A1124),
                                              delegate
                                              {
                                                  CashShopUIManager.CreateUI(E_ShopType.ActionPoint,
                                                                             E_DetailShopType.Detail01);
                                              }, null, null);

                return false;
            }
            else if (mQuestData.battle_point > 0 && !CustomUtils.BPCheck(mQuestData.battle_point)) 
            {
                return false;
            }

            // 다이아모드 비용 소모
            int needDia = 0;
            // Buff type is a bit set; for example, Buff1 | Buff4 selects the attack and exp buffs
            // and leaves defense and health off.
            bool useBuffAttack = (buffType & E_StageBuffType.Buff1) != 0;
            bool useBuffDefense = (buffType & E_StageBuffType.Buff2) != 0;
            bool useBuffHealth = (buffType & E_StageBuffType.Buff3) != 0;
            bool useBuffExp = (buffType & E_StageBuffType.Buff4) != 0;

            // Each cost comes from the BasisType table by buff index; attack, defense and health
            // cost nothing when QuestManager reports them free, and the fourth buff is always
            // charged.
            if (useBuffAttack)
            {
                bool isFreeAttackBuff = (QuestManager.Instance != null) ? QuestManager.Instance.IsFreeBuffAttack : false;
                if (isFreeAttackBuff) Constants.LogError("Attack 버프 무료 사용");
                else needDia += BasisType.QUEST_START_BUFF_DIA.GetInt(1);
            }
            if (useBuffDefense)
            {
                bool isFreeDefenseBuff = (QuestManager.Instance != null) ? QuestManager.Instance.IsFreeBuffDefense : false;
                if (isFreeDefenseBuff) Constants.LogError("Defence 버프 무료 사용");
                else needDia += BasisType.QUEST_START_BUFF_DIA.GetInt(2);
            }
            if (useBuffHealth)
            {
                bool isFreeHealthBuff = (QuestManager.Instance != null) ? QuestManager.Instance.IsFreeBuffHealth : false;
                if (isFreeHealthBuff) Constants.LogError("Health 버프 무료 사용");
                else needDia += BasisType.QUEST_START_BUFF_DIA.GetInt(3);
            }
            if (useBuffExp)
            {
                needDia += BasisType.QUEST_START_BUFF_DIA.GetInt(4);
            }

            int needDiaMode = 0;
            StageInfoWindow window = (WorldMapUIManager.Instance != null) ? WorldMapUIManager.Instance.GetWindow<StageInfoWindow>() : null;
            // A Mode2 stage adds the VIP entry cost once the daily hard entries reach the free
            // count, for example 3 entries with 3 free; without an open StageInfoWindow no extra
            // cost is added.
            if (questData.quest_mode == E_QuestMode.Mode2 &&
                window != null && window.HardDailyEntranceCount >= window.HardFreeEntranceAbleCount)
            {
                needDiaMode += BasisType.VIP_DAILY_JOIN_DIA.GetInt(-1);
            }

            // Only compared against the saved balance; nothing is deducted here, and the response
            // handler later overwrites the balance from the server's value.
            if (SaveDataManager.Instance.SaveData.Dia < needDia + needDiaMode)
            {
                MessageBoxUIManager.ShowOK(LocalUtil.ToText(E_LocalizeKey.A17));
                return false;
            }

            stageBuffType = buffType;

            init();

            SFSObject obj = SFSObject.NewInstance();

            // Two packet layouts: the infinity dungeon sends InfinityNo first and omits the exp
            // buff and friend IDs; every buff flag is sent as 1 or 0.
            if (questData.DungeonType == QuestDungeonType.INFINITY_DUNGEON)
            {
                obj.PutInt("1", (QuestManager.Instance != null) ? QuestManager.Instance.InfinityNo : 0);
                obj.PutInt("2", questData.quest_id);
                obj.PutByte("3", (useBuffAttack) ? (byte) 1 : (byte) 0);
                obj.PutByte("4", (useBuffDefense) ? (byte)1 : (byte)0);
                obj.PutByte("5", (useBuffHealth) ? (byte)1 : (byte)0);
                Protocol.INFINITY_FOREST_START.Send(obj);
            }
            else
            {
                obj.PutInt("1", questData.quest_id);

                obj.PutByte("2", (useBuffAttack) ? (byte)1 : (byte)0);
                obj.PutByte("3", (useBuffDefense) ? (byte)1 : (byte)0);
                obj.PutByte("4", (useBuffHealth) ? (byte)1 : (byte)0);
                obj.PutByte("5", (useBuffExp) ? (byte)1 : (byte)0);

                // fuid and fcid default to 0 when the caller passes none.
                obj.PutInt("6", fuid);
                obj.PutInt("7", fcid);
                Protocol.QUEST_START.Send(obj);
            }

            return true;
        }

        #endregion

        #region Mission Event

        /// <summary>
        /// FindWithTag returns a single object, so each call removes at most one AIPlayer-tagged
        /// object.
        /// </summary>
        private void destroyAIPlayer()
        {
            GameObject go = GameObject.FindWithTag("AIPlayer");
            if (go != null)
            {
                Destroy(go);
            }
        }

        /// <summary>
        /// Attaches player handlers for the stage; endMission detaches them by the same quest_mode
        /// test, so mQuestData must still be the same quest when both run or hard-mode handlers
        /// stay attached.
        /// </summary>
        private void startMission()
        {
            Constants.Log("<color=yellow>StartMission</color>");
            if (mQuestData != null && mQuestData.quest_mode == E_QuestMode.Mode2)
            {
				Constants.Log("<color=yellow>이벤트 추가</color>");
                if (mPlayerAttack != null)
                    mPlayerAttack.OnHit += onPlayerHit;
                if (mPlayerHealth != null)
                    mPlayerHealth.onChangedHP += onUpdatePlayerHP;
            }

            if (mPlayerAttack != null)
                mPlayerAttack.OnAttack += onAttackCombo;

            if (mPlayerHealth != null)
            {
                // Cleared while the stage runs; endMission sets it back to true.
                mPlayerHealth.IsNotTarget = false;
                mPlayerHealth.onPlayerDie += onPlayerDie;
            }
        }

        private void endMission()
        {
            Constants.Log("<color=cyan>EndMission</color>");
            if (mQuestData != null && mQuestData.quest_mode == E_QuestMode.Mode2)
            {
				Constants.Log("<color=cyan>이벤트 제거</color>");
                if (mPlayerAttack != null)
                    mPlayerAttack.OnHit -= onPlayerHit;
                if (mPlayerHealth != null)
                    mPlayerHealth.onChangedHP -= onUpdatePlayerHP;
            }

            if (mPlayerAttack != null)
                mPlayerAttack.OnAttack -= onAttackCombo;

            if (mPlayerHealth != null)
            {
                mPlayerHealth.IsNotTarget = true;
                mPlayerHealth.onPlayerDie -= onPlayerDie;
            }

            stageBuffType = E_StageBuffType.None;
        }

        /// <summary>
        /// Response to QUEST_START: on success it applies the server's stage values, spawns a
        /// supporter if one was sent, consumes buffs, then builds the battle UI and loads the
        /// scene; on failure it only shows the server's message.
        /// </summary>
        private void onReceiveQuestStart(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (OnReceiveQuestStart != null)
                OnReceiveQuestStart(isSuccess);

            if (isSuccess)
            {
                // 통계
                if (mQuestData.DungeonType == QuestDungeonType.MAIN)
                {
                    if (mQuestData.quest_mode == E_QuestMode.Mode1)
                    {
                        ADBrixManager.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.EnterNormalSingleplay);
                        ADBrixManager.Instance.retention(ADBrixManager.ADBrixRetention.BeginNormalSingleplay);
                    }
                    else if (mQuestData.quest_mode == E_QuestMode.Mode2)
                    {
                        ADBrixManager.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.EnterHardSingleplay);
                        ADBrixManager.Instance.retention(ADBrixManager.ADBrixRetention.BeginHardSingleplay);
                    }
                }
                else if (mQuestData.DungeonType == QuestDungeonType.DAY_DUNGEON)
                {
                    ADBrixManager.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.EnterWeekDungeun);
                    ADBrixManager.Instance.retention(ADBrixManager.ADBrixRetention.BeginWeekDungeun);
                }

                //기본 획득 가능한 골드
                maxDropGold = sfsObject.GetInt("1");

                //기본 획득 가능한 장비 개수
                MaxDropItemCount = sfsObject.GetByte("2");

                // 히든 스테이지
                IsHiddenStage = sfsObject.GetByte("3") == 1;
                Constants.Log("StageManager : IsHiddenStage = ", IsHiddenStage);

                // 보유 행동력 정보
                if (sfsObject.ContainsKey("4"))
                    ActionPointManager.Instance.ActionPoint = sfsObject.GetInt("4");
                if (sfsObject.ContainsKey("5"))
                    ActionPointManager.Instance.ActionPointTime = sfsObject.GetLong("5");

                // 보유 전투력 정보
                if (sfsObject.ContainsKey("6"))
                    ActionPointManager.Instance.BattlePoint = sfsObject.GetInt("6");
                if (sfsObject.ContainsKey("7"))
                    ActionPointManager.Instance.BattlePointTime = sfsObject.GetLong("7");


                // 동행자
                GameObject aiPlayerGO = null;
                // The supporter's CIDs from fields 7, 8 and each entry of array 14 are collected
                // so their item data is read before DCharBattleInfo is built from the same object.
                if (sfsObject.ContainsKey("8"))
                {
                    ISFSObject supporterObj = sfsObject.GetSFSObject("8");
                    
                    List<int> friendCIDList = new List<int>();
                    friendCIDList.Add(supporterObj.GetInt("7"));
                    friendCIDList.Add(supporterObj.GetInt("8"));
                    {
                        if (supporterObj.ContainsKey("14"))
                        {
                            var friendCIDs = supporterObj.GetSFSArray("14");
                            for (int i = 0; i < friendCIDs.Count; i++)
                            {
                                friendCIDList.Add(friendCIDs.GetSFSObject(i).GetInt("4"));
                            }
                        }
                    }
                    ItemDataManager.Instance.ReadItemList(friendCIDList);

                    DCharBattleInfo supporterStatus = new DCharBattleInfo(supporterObj);

                    aiPlayerGO = CharacterManager.Instance.CreatePlayer(PlayerType.SupportPlayer, supporterStatus).gameObject;
                    aiPlayerGO.GetComponent<PlayerAI>().Init(true);
                }

                //획득 다이아 정보
                if (sfsObject.ContainsKey("9"))
                {
                    SaveDataManager.Instance.SaveData.Dia = sfsObject.GetInt("9");
                }

                // Buffs are consumed only after the server accepts, using the set stored in
                // StartMission.
                if (QuestManager.Instance != null)
                {
                    QuestManager.Instance.UseQuestBuff(stageBuffType);
                    QuestManager.Instance.HiddenDungeonKey = 0;
                }

                LoadingManager.OnFadeOutEnd += delegate
                {
                    SoundManager.Instance.PlayBgm(mQuestData.BGMPath);
                };

                // Listeners run before startMission attaches player handlers and before the battle
                // UI is created.
                if (OnMissionStart != null)
                    OnMissionStart();

                startMission();

                // The UI starts hidden; the callbacks below are registered inside CreateUI's
                // callback and before LoadLevel is called, so they are in place when the load
                // begins.
                BattleUIManager.CreateUI(instance =>
                {
                    instance.SetVisible(false);

                    // The supporter's FriendData, or null when the response had no supporter.
                    FriendData friendData = (aiPlayerGO != null) ? aiPlayerGO.GetComponent<FriendData>() : null;
                    instance.GetWindow<BattleAccompanyWindow>().SetAccompanyMode(friendData);

                    bool isHardMission = (mQuestData.quest_mode == E_QuestMode.Mode2);

                    LoadingManager.OnFadeInEnd += delegate
                    {
                        WorldMapUIManager.DestroyUI();
                        TownUIManager.DestroyUI();
                        StageResultUIManager.DestroyUI();

                        instance.SetVisible(true);

                        BattleMissionWindow missionWindow = instance.GetWindow<BattleMissionWindow>();
                        // Hard stages set the mission window and trackers from hp_permilli and
                        // attack_count; other stages reset the trackers so results from an earlier
                        // hard stage do not carry over.
                        if (isHardMission == true)
                        {
                            int missionType = 1;
                            int missionValue = mQuestData.hp_permilli;
                            int missionValue2 = mQuestData.attack_count;
                            missionWindow.SetMissionInfo(missionType, missionValue, missionValue2);

                            missionFeverInfo.Init(missionType, null);
                            missionHPInfo.Init(missionValue, null);
                            missionHitCountInfo.Init(missionValue2, null);
                        }
                        else
                        {
                            missionFeverInfo.Reset();
                            missionHPInfo.Reset();
                            missionHitCountInfo.Reset();
                        }
                    };

                    LoadingManager.OnLoadingEnd += delegate
                    {
                        instance.InitWindow();
                        // The game is paused right after the windows are set up, so nothing moves
                        // until the start animation finishes.
                        CharacterManager.Instance.GamePause(true);
                    };

                    LoadingManager.OnFadeOutEnd += delegate
                    {
                        instance.PlayStartAni(isHardMission);
                        // The play timer is restarted only for MAIN and INFINITY_DUNGEON stages;
                        // other types keep the PlayTime of 0 set by init.
                        instance.onFinishedAni += delegate
                        {
                            // 이미 PAUSE 상태인 경우는 여기서 PAUSE 해제를 하지 않는다
                            if( !BattleUIManager.IsCreated || !BattleUIManager.Instance.GetWindow<BattlePauseWindow>().IsShow )
                                CharacterManager.Instance.GamePause(false);

                            StopCoroutine("startTime");

                            if (mQuestData.DungeonType == QuestDungeonType.MAIN || mQuestData.DungeonType == QuestDungeonType.INFINITY_DUNGEON)
                            {
                                StartCoroutine("startTime");
                            }
                        };
                    };

                    // 스테이지 이동
                    LoadingManager.Instance.LoadLevel(mQuestData.SceneName, E_FADE_EFFECT.FadeInOut, false, false);
                });
            }
            else
            {
                NoticeUIManager.ShowNotice( rCode.Message , true );
            }
        }

        /// <summary>
        /// Same flow as onReceiveQuestStart for the infinity dungeon, but BP and its time are read
        /// unconditionally from fields 1 and 2, diamonds optionally from 3, and no gold cap, item
        /// count, hidden flag or supporter is read; onMonsterDie skips gold for this dungeon type.
        /// </summary>
        private void onReceiveInfinityQuestStart(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (OnReceiveQuestStart != null)
                OnReceiveQuestStart(isSuccess);

            if (isSuccess)
            {
                // 보유 전투력 정보
                ActionPointManager.Instance.BattlePoint = sfsObject.GetInt("1");
                ActionPointManager.Instance.BattlePointTime = sfsObject.GetLong("2");

                //획득 다이아 정보
                if (sfsObject.ContainsKey("3"))
                {
                    SaveDataManager.Instance.SaveData.Dia = sfsObject.GetInt("3");
                }

                if (QuestManager.Instance != null)
                {
                    QuestManager.Instance.UseQuestBuff(stageBuffType);
                    QuestManager.Instance.HiddenDungeonKey = 0;
                }

                LoadingManager.OnFadeOutEnd += delegate
                {
                    SoundManager.Instance.PlayBgm(mQuestData.BGMPath);
                };

                if (OnMissionStart != null)
                    OnMissionStart();

                startMission();

                BattleUIManager.CreateUI(instance =>
                {
                    instance.SetVisible(false);

                    instance.GetWindow<BattleAccompanyWindow>().SetAccompanyMode(null);

                    bool isHardMission = (mQuestData.quest_mode == E_QuestMode.Mode2);

                    LoadingManager.OnFadeInEnd += delegate
                    {
                        WorldMapUIManager.DestroyUI();
                        TownUIManager.DestroyUI();
                        StageResultUIManager.DestroyUI();

                        instance.SetVisible(true);

                        BattleMissionWindow missionWindow = instance.GetWindow<BattleMissionWindow>();
                        if (isHardMission == true)
                        {
                            int missionType = 1;
                            int missionValue = mQuestData.hp_permilli;
                            int missionValue2 = mQuestData.attack_count;
                            missionWindow.SetMissionInfo(missionType, missionValue, missionValue2);

                            missionFeverInfo.Init(missionType, null);
                            missionHPInfo.Init(missionValue, null);
                            missionHitCountInfo.Init(missionValue2, null);
                        }
                        else
                        {
                            missionFeverInfo.Reset();
                            missionHPInfo.Reset();
                            missionHitCountInfo.Reset();
                        }
                    };

                    LoadingManager.OnLoadingEnd += delegate
                    {
                        instance.InitWindow();
                        CharacterManager.Instance.GamePause(true);
                    };

                    LoadingManager.OnFadeOutEnd += delegate
                    {
                        instance.PlayStartAni(isHardMission);
                        instance.onFinishedAni += delegate
                        {
                            // 이미 PAUSE 상태인 경우는 여기서 PAUSE 해제를 하지 않는다
                            if (!BattleUIManager.IsCreated || !BattleUIManager.Instance.GetWindow<BattlePauseWindow>().IsShow)
                                CharacterManager.Instance.GamePause(false);

                            StopCoroutine("startTime");

                            if (mQuestData.DungeonType == QuestDungeonType.MAIN || mQuestData.DungeonType == QuestDungeonType.INFINITY_DUNGEON)
                            {
                                StartCoroutine("startTime");
                            }
                        };
                    };

                    // 스테이지 이동
                    LoadingManager.Instance.LoadLevel(mQuestData.SceneName, E_FADE_EFFECT.FadeInOut, false, false);
                });
            }
            else
            {
                NoticeUIManager.ShowNotice(rCode.Message, true);
            }
        }

        #endregion

        #region Mission Datas

        /// <summary>
        /// Attached only on hard stages; each hit taken is counted toward the hit mission.
        /// </summary>
        private void onPlayerHit(Transform attacker, int damage)
        {
            missionHitCountInfo.CheckHit();
        }

        /// <summary>
        /// Attached only on hard stages; passes every HP change to the HP mission tracker.
        /// </summary>
        private void onUpdatePlayerHP(int cur, int max)
        {
            missionHPInfo.CheckHP(cur, max);
        }

        #endregion

        #region Player Event

        /// <summary>
        /// isDie is true on death and false on revive; on death TimePause stops the timers, and on
        /// revive it lets them run again.
        /// </summary>
        private void onPlayerDie(bool isDie)
        {
            if (LoadingManager.LevelIsLeague == true)
                return;
            
            // 일시정지
            TimePause = isDie;

            if (isDie)
            {
                // 패배
                QuestData questData = NonCreateSingleton<StageManager>.Instance.mQuestData;

                if (questData.DungeonType == QuestDungeonType.INFINITY_DUNGEON)
                {
                    // 무한의 숲은 별도 패배 처리
                }
                else
                {
                    StageResultUIManager.CreateUI((instance) => instance.GetWindow<StageFailedWindow>().ShowWindow(true));
                }

                // Passes false as the reset flag to the character's fever mode, unlike the true
                // that init and scene changes pass.
                FeverOff(false);
            }
            else
            {
                if (mQuestData != null && mQuestData.quest_mode == E_QuestMode.Mode2)
                {
                    missionHitCountInfo.ResetHitCount();
                }

                // 부활 (보스 페이즈를 위해 부활하는 것으로-_-;;), 영웅의 으항으로 200% 피버
                comboCount = 1000;
                fever();
                comboCount = 0;
            }
        }

        #endregion

        #region Monster Event

        /// <summary>
        /// Skips growth while a raid is playing, when no quest is set, and in the infinity dungeon;
        /// otherwise rolls gold, counts the kill and, for the last boss, finishes the stage.
        /// </summary>
        private void onMonsterDie(string monsterName, string prefabName, Constants.StatusEnum.E_Monster e_monster, Vector3 position)
        {
            // 레이드 중인 상황에서는 성장 요소를 불가능하게 한다
            if (MultiDungeonManager.Instance != null && MultiDungeonManager.Instance.IsMissionDungeonPlaying == true)
            {
                return;
            }

            if (mQuestData == null)
                return;
            if (mQuestData.DungeonType == QuestDungeonType.INFINITY_DUNGEON)
                return;

            dropCalcGold(position);
            MonsterKillCount += 1;

            #region Mission Event

            // Only the three boss kinds end the stage, and only when EnemyManager reports no boss
            // left.
            if (e_monster == Constants.StatusEnum.E_Monster.HardBoss || e_monster == Constants.StatusEnum.E_Monster.NormalBoss || e_monster == Constants.StatusEnum.E_Monster.Hidden_Boss)
            {
                if( EnemyManager.Instance.IsRemainBoss() )
                    return;

                // 일시정지 시킨다
                TimePause = true;
                StopCoroutine("startTime");

                // 3성 클리어
                CountOfTimeStar = 1;
                if (mQuestData == null)
                {
                    Constants.LogError("QuestData가 존재하지 않습니다");
                }
                else
                {
                    // The limits get one second of slack; for example, with limitTimeStar3 of 60,
                    // a time of 60.8 gives 3 stars, while 61.5 falls to the star-2 test and 1 star
                    // stays the default.
                    if (PlayTime <= mQuestData.limitTimeStar3 + 1)
                    {
                        CountOfTimeStar = 3;
                    }
                    else if (PlayTime <= mQuestData.limitTimeStar2 + 1)
                    {
                        CountOfTimeStar = 2;
                    }
                }

                // Remaining monsters are cleared; the completion camera effect, with an empty
                // callback, is skipped on hidden stages.
                EnemyManager.Instance.EnemyAllDie(); //모든 몬스터 숙청..
                if (mQuestData.DungeonType != QuestDungeonType.HIDDEN_STAGE)
                {
                    CameraEffect.StageCompleteEffect(() =>
                    {
                    }, 3.0f, 0.2f);
                }
            }

            #endregion
        }

        private void dropCalcGold(Vector3 position)
        {
            // Upper bound for the number of gold drop rolls.
            const int maxGoldDropCount = 5;      //최대 드랍 횟수는 5회

            // Gold drops on half of counted deaths.
            if (CustomUtils.IsPercentRangeCheck(50))
            {
                int enemyCount = EnemyManager.Instance == null ? 0 : EnemyManager.Instance.GetEnemyCount;

                if (enemyCount == 0)
                {
                    // An enemy count of 0 is treated as 5 so the division below never divides by
                    // zero.
                    enemyCount = 5;
                }

                // Integer division first; for example, a cap of 1000 with 10 enemies gives a total
                // between 1 and 100.
                float goldAcquireValue = NGUITools.RandomRange(1, maxDropGold / enemyCount);

                GameObject go;
                Vector3 spawnPosition = Vector3.zero;

                int goldDropCount = NGUITools.RandomRange(1, maxGoldDropCount);

                // Per-coin value, never below 1; for example, 100 split over 4 gives 25.
                int valueForDrop = Mathf.RoundToInt(goldAcquireValue / goldDropCount);
                if (valueForDrop == 0) valueForDrop = 1;

                GameObject origin = BundlePatchManager.Instance.ResourcesLoad<GameObject>("Public/Item/Gold_01");

                // Spawns goldDropCount minus one coins; with a count of 4, three coins of 25 are
                // created.
                for (int i = 0; i < goldDropCount - 1; ++i)
                {
                    go = Instantiate(origin) as GameObject;

                    go.GetComponent<GoldItem>().Gold = valueForDrop;

                    // Each axis gets ±1 plus a random 0 to 1; after normalizing and scaling by
                    // 0.5, coins land 0.5 units from the death point on the XZ plane, with height
                    // unchanged.
                    spawnPosition.x = 1 * ((NGUITools.RandomRange(0, 1) != 0) ? -1 : 1) + UnityEngine.Random.Range(0f, 1f);
                    spawnPosition.z = 1 * ((NGUITools.RandomRange(0, 1) != 0) ? -1 : 1) + UnityEngine.Random.Range(0f, 1f);

                    go.transform.position = position + spawnPosition.normalized * 0.5f;
                }
                origin = null;
            }
        }

        /// <summary>
        /// Spawns the fever pickup prefab exactly at the given position.
        /// </summary>
        private void dropFeverItem(Vector3 position)
        {
            GameObject origin = BundlePatchManager.Instance.ResourcesLoad<GameObject>("Public/Item/Fever_01");
            GameObject go = Instantiate(origin) as GameObject;

            go.transform.position = position;

            origin = null;
        }

        #endregion

        #region Gain Items

        /// <summary>
        /// Goes through the GainGold clamp, so the total stops at the server's cap.
        /// </summary>
        public void AddGainGold(int gold)
        {
            GainGold += gold;
        }

        public void AddGainItem()
        {
            GainItemCount += 1;
        }

        #endregion

        #region Play Time

        /// <summary>
        /// Runs until stopped by name; started by the start animation's finish callback and stopped
        /// by init, scene changes and the last boss kill.
        /// </summary>
        private IEnumerator startTime()
        {
            double lastRealTime = Time.realtimeSinceStartup;
            PlayTime = 0f;

            while (true)
            {
                if (isProgressTime())
                {
                    // Real-time deltas make the count ignore Time.timeScale; for example, 0.016 s
                    // frames over 60 s of unpaused play sum to about 60.
                    PlayTime += Time.realtimeSinceStartup - lastRealTime;
                }

                // Updated even on paused frames, so a paused stretch is dropped instead of being
                // added on the next running frame.
                lastRealTime = Time.realtimeSinceStartup;

                yield return null;
            }
        }

        #endregion

        #region Combo

        /// <summary>
        /// Every attack extends the chain, feeds fever and restarts the 2-second expiry; stopping
        /// by name first keeps only one combo coroutine running.
        /// </summary>
        private void onAttackCombo(Transform attacker, int damage, bool isSkill)
        {
            comboCount++;
            onCombo.Execute( comboCount);

            fever();

            StopCoroutine("combo");
            StartCoroutine("combo", 2f);
        }

        /// <summary>
        /// Resets the combo once limitTime seconds of progress time pass; paused or cut-scene time
        /// does not count.
        /// </summary>
        private IEnumerator combo(float limitTime)
        {
            float lastRealTime = Time.realtimeSinceStartup;
            float runningTime = 0f;

            while (runningTime <= limitTime)
            {
                if (isProgressTime())
                {
                    runningTime += Time.realtimeSinceStartup - lastRealTime;
                }

                lastRealTime = Time.realtimeSinceStartup;

                yield return null;
            }

            comboCount = 0;
            onCombo.Execute(comboCount);
        }

        #endregion

        #region Fever

        /// <summary>
        /// Points are refused while fever is ready or running; the 1000 check happens before
        /// adding, so the total can pass it, for example 990 + 15 = 1005.
        /// </summary>
        private void fever()
        {
            if (isFeverReady == true) return;
            if (isFeverStart == true) return;

            if (feverPoint < 1000)
            {
                feverPoint += comboCount;

                StopCoroutine("showFeverPoint");
                // Restarting by name keeps one gauge animation, which starts from the currently
                // shown value toward the new target.
                StartCoroutine("showFeverPoint", 0.5f);
            }
        }

        /// <summary>
        /// Public entry that spends the gauge: it clears points, counts a fever for the hard
        /// mission and restarts the feverMode sequence.
        /// </summary>
        public void StartFever()
        {
            feverPoint = 0;

            if (mQuestData != null && mQuestData.quest_mode == E_QuestMode.Mode2)
            {
                missionFeverInfo.CheckFever();
            }

            StopCoroutine("feverMode");
            StartCoroutine("feverMode");
        }

        private IEnumerator showFeverPoint(float aniTime)
        {
            float lastRealTime = Time.realtimeSinceStartup;
            float runningTime = 0f;

            float percentage = 0;
            // With aniTime 0.5 the rate is 2, so the gauge is halfway after 0.25 s of progress
            // time; Mathf.Lerp clamps, so the value ends at the target.
            float timeRate = 1f / aniTime;
            float start = virtualFeverPoint;
            float finish = feverPoint / 1000f;

            while (percentage < 1)
            {
                if (isProgressTime())
                {
                    runningTime += Time.realtimeSinceStartup - lastRealTime;
                    percentage = runningTime * timeRate;
                    virtualFeverPoint = Mathf.Lerp(start, finish, percentage);

                    onFever.Execute(virtualFeverPoint);
                }

                // Reaching a full gauge marks fever ready and ends the animation early; fever()
                // then ignores attacks until the fever cycle finishes.
                if (virtualFeverPoint >= 1f)
                {
                    pIsFeverReady = true;
                    break;
                }

                lastRealTime = Time.realtimeSinceStartup;

                yield return null;
            }
        }

        /// <summary>
        /// Fever cycle: start effect, 1.58 s later fever mode and aura, a 10 s drain of the gauge,
        /// end effect, fever mode off after 0.83 s and fever start off after a further 0.4 s, all
        /// measured in progress time.
        /// </summary>
        private IEnumerator feverMode()
        {
            // 이펙트 제거
            if (EffectPoolManager.Instance != null)
            {
                EffectPoolManager.Instance.SetIdle(objStartFever);
                EffectPoolManager.Instance.SetIdle(objFever);
                EffectPoolManager.Instance.SetIdle(objEndFever);
            }

            CameraEffect.ZoomEffectCamera(2.0f, -0.5f, 240f, 0);
            // Start flag goes up before fever mode, so fever() stops adding points for the whole
            // cycle.
            pIsFeverStart = true;

            // 이펙트
            if (EffectPoolManager.Instance != null)
            {
                objStartFever = EffectPoolManager.Instance.ShowEffect("EF_FeverStart", TF_Player);
                SoundManager.Instance.PlayEffect(E_SoundPath.S22, 0f);
            }

            float lastRealTime = Time.realtimeSinceStartup;
            float runningTime = 0f;

            // 1.58초 뒤에 피버 문구 등장.
            while (runningTime < 1.58f)
            {
                if (isProgressTime())
                {
                    runningTime += Time.realtimeSinceStartup - lastRealTime;
                }

                lastRealTime = Time.realtimeSinceStartup;

                yield return null;
            }

            pIsFeverMode = true;
            
            // 이펙트
            if (EffectPoolManager.Instance != null)
            {
                objFever = EffectPoolManager.Instance.ShowEffect("EF_FeverAura", TF_Player);
            }

            lastRealTime = Time.realtimeSinceStartup;
            runningTime = 0f;
            float percentage = 0;
            // Gauge falls from 1 to 0 at 0.1 per second of progress time.
            float timeRate = 0.1f;

            // 0.1 rate로 감소하니 총 피버 상태 시간은 10초
            while (percentage < 1)
            {
                if (isProgressTime())
                {
                    runningTime += Time.realtimeSinceStartup - lastRealTime;
                    percentage = runningTime * timeRate;
                    virtualFeverPoint = Mathf.Lerp(1f, 0f, percentage);

                    onFever.Execute(virtualFeverPoint);
                }

                lastRealTime = Time.realtimeSinceStartup;

                yield return null;
            }

            // 피버모드 초기화
            virtualFeverPoint = 0f;
            onFever.Execute(virtualFeverPoint);
            // Ready clears here, but fever() still refuses points until pIsFeverStart clears about
            // 1.23 s of progress time later.
            pIsFeverReady = false;

            if (EffectPoolManager.Instance != null)
            {
                EffectPoolManager.Instance.SetIdle(objFever);
                objEndFever = EffectPoolManager.Instance.ShowEffect("EF_FeverEnd", TF_Player);
                SoundManager.Instance.PlayEffect(E_SoundPath.S23, 0f);
            }

            lastRealTime = Time.realtimeSinceStartup;
            runningTime = 0f;

            while (runningTime < 0.83f)
            {
                if (isProgressTime())
                {
                    runningTime += Time.realtimeSinceStartup - lastRealTime;
                }

                lastRealTime = Time.realtimeSinceStartup;

                yield return null;
            }

            pIsFeverMode = false;

            lastRealTime = Time.realtimeSinceStartup;
            runningTime = 0f;

            while (runningTime < 0.4f)
            {
                if (isProgressTime())
                {
                    runningTime += Time.realtimeSinceStartup - lastRealTime;
                }

                lastRealTime = Time.realtimeSinceStartup;

                yield return null;
            }

            pIsFeverStart = false;
        }

        /// <summary>
        /// Subscribed to onFeverMode; applies the mode to character stats when available and shakes
        /// the camera on both on and off.
        /// </summary>
        private void startFeverMode(bool isFeverMode)
        {
            if (mCharacterStatus != null)
                mCharacterStatus.FeverMode(isFeverMode);

            CameraEffect.ShakeCamera(0.2f, 0.5f);
        }

        /// <summary>
        /// Stops all three fever-related coroutines, clears the fever flags (firing their callbacks
        /// when set), idles the fever effects, resets the character's fever with isReset and zeroes
        /// points, combo and gauge.
        /// </summary>
        public void FeverOff(bool isReset)
        {
            StopCoroutine("feverMode");
            StopCoroutine("combo");
            StopCoroutine("showFeverPoint");

            if (isFeverMode == true) pIsFeverMode = false;
            if (isFeverStart == true) pIsFeverStart = false;
            if (isFeverReady == true) pIsFeverReady = false;

            // 이펙트
            if (EffectPoolManager.Instance != null)
            {
                EffectPoolManager.Instance.SetIdle(objStartFever);
                EffectPoolManager.Instance.SetIdle(objFever);
                EffectPoolManager.Instance.SetIdle(objEndFever);
            }

            if (mCharacterStatus != null)
                mCharacterStatus.FeverMode(false, isReset);

            feverPoint = 0;
            CustomUtils.Execute(onFever, 0f);
            comboCount = 0;
            onCombo.Execute( 0);
            virtualFeverPoint = 0;
        }

        /// <summary>
        /// Cut scene length of 3 seconds.
        /// </summary>
        public void ShowBossCutScene()
        {
            StartCoroutine("bossCutScene", 3.0f);
        }

        private IEnumerator bossCutScene(float delayTime)
        {
            // Setting this fires startBossCutScene, which stops enemies, pauses the game and
            // freezes fever effects until the flag clears.
            pIsBossCutScene = true;
            EnemyObjectData mBossData = null;
            float mY = 180f;

            if (EnemyManager.Instance != null)
            {
                mBossData = EnemyManager.Instance.GetBossData();
            }

            if (IsHiddenStage)
            {
                BattleUIManager.Instance.GetWindow<BattleBossWindow>().SetActiveSprSpecial( true );

                GameObject go = BundlePatchManager.Instance.ResourcesLoad<GameObject>("Public/Effect/EF_HiddenFever");
                GameObject effect = Instantiate(go) as GameObject;
                Transform effectTran = effect.transform;

                effectTran.parent = mBossData.m_Transform;
                effectTran.localPosition = Vector3.zero;
                effectTran.localScale = Vector3.one;

                mBossData.m_Transform.GetComponent<EnemyAnimation>().SetHiddenBoss();
            }
            else
            {
                BattleUIManager.Instance.GetWindow<BattleBossWindow>().SetActiveSprSpecial(false);
            }

            if (mBossData != null)
            {
                CameraEffect.ChangeTarget(mBossData.m_Transform);
                mBossData.m_AI.animation.Play("Atk");
                // Camera yaw is 180 plus the Y rotation of the boss transform's grandparent; for
                // example, 90 gives 270.
                mY += mBossData.m_Transform.parent.transform.parent.transform.localRotation.eulerAngles.y;
            }

            CameraEffect.ZoomEffectCamera(delayTime, -1f, mY, 26f);
            // WaitForSeconds follows scaled time, unlike the other coroutines here, which count
            // only progress time.
            yield return new WaitForSeconds(delayTime);
            CameraEffect.ChangeTarget(TF_Player);
            pIsBossCutScene = false;
        }

        /// <summary>
        /// Subscribed to onBossCutScene; every action receives the flag, so the same calls pause on
        /// entry and resume on exit.
        /// </summary>
        private void startBossCutScene(bool isBossCutScene)
        {
            if (EnemyManager.Instance != null) EnemyManager.Instance.EnemyAllStop(isBossCutScene);
            if (CharacterManager.Instance != null) CharacterManager.Instance.GamePause(isBossCutScene);

            if (EffectPoolManager.Instance != null)
            {
                EffectPoolManager.Instance.PauseAni(objStartFever, isBossCutScene);
                EffectPoolManager.Instance.PauseAni(objFever, isBossCutScene);
                EffectPoolManager.Instance.PauseAni(objEndFever, isBossCutScene);
            }
        }

        #endregion

        #region Other

        /// <summary>
        /// Shared gate for every timed coroutine: time counts only when the stage is not paused and
        /// no boss cut scene is playing.
        /// </summary>
        private bool isProgressTime()
        {
            if (TimePause == true) return false;
            if (isBossCutScene == true) return false;
            if (CharacterManager.Instance != null && NonCreateSingleton<StageManager>.Instance.TimePause == true) return false;

            return true;
        }

        #endregion
    }
}
