/*
 * Holds one character's progression and appearance state: level-driven status data, experience,
 * gold, honor, tutorial flags and face and hair codes. Setters for Exp, Level and Gold push new
 * values to the callbacks on SaveDataManager.Instance, so that manager must exist when they are
 * assigned. The Level setter also loads the matching status row, which supplies MaxExp, and shows
 * notices when the league or daily dungeon open level is reached. Gold gains after the first
 * assignment add up in PlayerPrefs across sessions.
 */
using System.Collections.Generic;
using System;
using Script.Data.Enum;
using Script.GameSystem.Job;
using Script.GameSystem.Manager;
using Script.Data.Status;

namespace SaveDataNamespace
{
    public class UserCharacterData
    {
        #region Variables
        /// <summary>
        /// Status row for the current level and job; null until Level is first assigned, which
        /// makes Level read 1 and MaxExp fall back to exp.
        /// </summary>
        CharacterStatusData characterStatusData;

        /// <summary>
        /// Read once in the constructor and compared against each assigned Level to show the unlock
        /// notices.
        /// </summary>
        readonly int leagueOpenLevel;
        readonly int dailyDungeonOpenLevel;

        int exp = 0;
        int gold = 0;
        int honorPoint = 0;
        int face = default(int);
        int hair = default(int);
        /// <summary>
        /// Lets the first Gold assignment through without counting it toward collected gold, so
        /// loading the balance is not recorded as a gain.
        /// </summary>
        bool isFirstGold = true;

        /// <summary>
        /// Tutorial flags keyed by name; the setter replaces the whole dictionary rather than
        /// merging into it.
        /// </summary>
        Dictionary<string, bool> directionDic = new Dictionary<string, bool>();
        #endregion

        #region Property
        /// <summary> (패킷, UI) 친구에게 선물하기 친구에게 선물할 횟수. 현재 몇회 했는지를 체크
        /// </summary>
        public int SendFriendPointCount { get; set; }

        /// <summary> (UI, 로직) 영웅의 전당 완료 여부
        /// </summary>
        public bool IsLeagueFinished { get; set; }

        /// <summary> (패킷, UI) 일일 초대 횟수
        /// </summary>
        public int LeagueInviteCount { get; set; }

        /// <summary> 퀘스트 진행 단계 (패킷, UI)
        /// </summary>
        public byte QuestStep { get; set; }

        /// <summary> 무료 스킬 초기화 사용여부 (UI)
        /// </summary>
        public bool IsFreeSkillInitUsed { get; set; }

        /// <summary> 이벤트 배경 단계 (UI)
        /// </summary>
        public byte EventServerStep { get; set; }

        /// <summary> 서버에서 받는 캐릭터 생성시간 (UI)
        /// </summary>
        public long CreateTime { get; set; }

        /// <summary> 기사단 Hack 방지
        /// </summary>
        public bool isTrialTowerChar { get; set; }
        #endregion
        /// <summary>
        /// Starts with an empty name rather than null.
        /// </summary>
        public UserCharacterData()
        {
            UserName = string.Empty;

            leagueOpenLevel = BasisType.LEAGUE_OPEN_LEVEL.GetInt(-1);
            dailyDungeonOpenLevel = BasisType.DAILY_DUNGEON_OPEN_LEVEL.GetInt(-1);
        }

        #region Status Data
        public CharacterStatusData mCharacterStatusData
        {
            get { return characterStatusData; }
        }

        /// <summary>
        /// ( 서버 Get/Set, UI ) 현재 Exp.
        /// </summary>
        public int Exp
        {
            get { return exp; }
            set
            {
                if (exp != value)
                {
                    exp = value;
                    if (SaveDataManager.Instance.OnUpdateExp != null)
                    {
                        // Sends the new exp together with MaxExp for the current level, e.g. 120
                        // of 300, and only when the value changed.
                        SaveDataManager.Instance.OnUpdateExp(value, MaxExp);
                    }
                }
            }
        }

        /// <summary>
        /// (서버 Get/Set, UI) 레벨 정보
        /// </summary>
        public int Level
        {
            get { return characterStatusData != null ? characterStatusData.Level : 1; }
            set
            {
                // Reloads status data when none is loaded or the level differs; the lookup uses
                // Job, so Job has to be set before Level for the row to match the character.
                if (characterStatusData == null || characterStatusData.Level != value)
                {
                    characterStatusData = NonCreateSingleton<Script.Data.Manager.StatusDataManager>.Instance.GetStatusPlayer(value, Job);

                    if (SaveDataManager.Instance.OnUpdateLevel != null)
                    {
                        SaveDataManager.Instance.OnUpdateLevel(value);
                    }
                }

                // These milestone calls and the notices below run on every assignment, including
                // one that keeps the same level.
                if (Level == 5)
                {
                    ADBrixManager.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.Level_5);
                    MATManager.Instance.level5_achieved();
                }
                else if (Level == 8)
                {
                    AppsFlyerManager.Instance.level8_achieved();
                }
                else if (Level == 10)
                {
                    ADBrixManager.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.Level_10);
                }
                else if (Level == 15)
                {
                    ADBrixManager.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.Level_15);
                }
                else if (Level == 20)
                {
                    ADBrixManager.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.Level_20);
                }
                else if (Level == 25)
                {
                    ADBrixManager.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.Level_25);
                }
                else if (Level == 30)
                {
                    ADBrixManager.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.Level_30);
                }

                // If both open levels were equal, only the league notice would show because of the
                // else branch.
                if (Level == leagueOpenLevel)
                {
                    LocalUtil.ShowNotice(Script.Data.Enum.E_LocalizeKey.A1114);
                }
                else if (Level == dailyDungeonOpenLevel)
                {
                    LocalUtil.ShowNotice(Script.Data.Enum.E_LocalizeKey.A1115);
                }
            }
        }

        /// <summary>
        /// (서버 Get/Set, UI) Level에 필요한 경험치.
        /// </summary>
        public int MaxExp
        {
            // Without status data this returns exp itself, so current and required exp are equal.
            get { return characterStatusData != null ? characterStatusData.Exp : exp; }
        }

        /// <summary>
        /// (서버 Get/Set, UI) 캐릭의 직업
        /// </summary>
        public BaseJob.E_Job Job { get; set; }

        /// <summary>
        /// (서버 Get/Set, UI) 캐릭의 성별
        /// </summary>
        public BaseJob.E_Gender Gender { get; set; }

        /// <summary>
        /// (서버 Get/Set, UI) 캐릭 이름
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// (서버 Get/Set, UI) 현재 소지 골드
        /// </summary>
        public int Gold
        {
            get { return gold; }
            set
            {
                if (isFirstGold)
                    isFirstGold = false;
                else
                {
                    // Only increases count; spending leaves the PlayerPrefs total untouched.
                    // Example: stored 9000, gold raised from 500 to 2500 adds 2000, and the total
                    // 11000 passes the 10000 check.
                    int change = value - gold;
                    if (change > 0)
                    {
                        int value_ = UnityEngine.PlayerPrefs.GetInt("CollectGold", 0);
                        value_ += change;
                        UnityEngine.PlayerPrefs.SetInt("CollectGold", value_);
                        // Both thresholds are tested on every gain, so the calls repeat each time
                        // once the total is past them.
                        if (value_ >= 10000)
                        {
                            ADBrixManager.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.Collected_10000G);
                        }
                        if (value_ >= 100000)
                        {
                            ADBrixManager.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.Collected_100000G);
                        }
                    }
                }
                // Compares the balance from before this assignment, since gold is only updated on
                // the next line.
                if (gold >= 50000)
                {
                    ADBrixManager.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.Collected_50000G);
                }
                gold = value;
                if (SaveDataManager.Instance.OnUpdateGold != null)
                {
                    SaveDataManager.Instance.OnUpdateGold(gold);
                }
            }
        }

        /// <summary>
        /// (서버 Get/Set, UI) 명예의 포인트
        /// </summary>
        public int HonorPoint
        {
            get { return honorPoint; }
            set { honorPoint = value; }
        }

        /// <summary>
        /// (서버 Get/Set, UI) 
        /// </summary>
        public int CharacterID { get; set; }

        /// <summary>
        /// (서버 Get/Set, UI) 튜토리얼 정보
        /// </summary>
        public Dictionary<string, bool> DirectionDic
        {
            get { return directionDic;}
            set { directionDic = value; }
        }

        public int Face
        {
            // 0 marks an unset code, so the job and gender default is returned instead; assigning
            // 0 restores the default.
            get { return face != default(int) ? face : BaseJob.GetDefaultFaceCode(Job, Gender); }
            set { face = value; }
        }

        /// <summary>
        /// Same default fallback as Face, using the hair code.
        /// </summary>
        public int Hair
        {
            get { return hair != default(int) ? hair : BaseJob.GetDefaultHairCode(Job, Gender); }
            set { hair = value; }
        }

        public byte HairColor { get; set; }
        #endregion
    }

    public class UserSkillData
    {
        public UserSkillData()
        {
        }
    }
}
