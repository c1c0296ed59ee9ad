using System.Collections.Generic;
using System;
using Script.GameSystem.Job;

/// <summary>
/// Account-wide state for the logged-in user; per-character data lives in SaveDataList and is
/// selected by SaveDataManager.SaveIndex.
/// </summary>
public class SaveData
{
    public enum E_ReviewState
    {
        Init = 0,      // 앱을 재설치해도 보여지지 않는다.
        Later = 1,     // 미션을 처음부터 클리어해야 보여짐.
        Finished = 2,  // 평가 Btn을 안보여줌.
    }

    private int storageCount;
    private int dia;
    private int friendPoint;
    private int blankSlot;
    private E_ReviewState reviewState;
    private DEventDungeonInfo currentEventDungeonInfo;

    // 로그인시 한번만 클리어. 에러나면 얘는 로그인으로.
    public List<SaveDataNamespace.PlayerData> SaveDataList = new List<SaveDataNamespace.PlayerData>();

    // 로그인시 한번만 클리어. 에러나면 얘는 로그인으로.
    private Dictionary<int, DEventDungeonInfo> eventDungeonInfoDic = new Dictionary<int, DEventDungeonInfo>();

    /// <summary>
    /// Resets account state before a fresh login. Dia goes through its field, so no OnUpdateDia
    /// fires here; friendPoint, reviewState, currentEventDungeonInfo and DailyFriendPointCount are
    /// left as they were.
    /// </summary>
    public void init()
    {
        SaveDataList.Clear();
        storageCount = 0;
        dia = 0;
        blankSlot = 0;

        UserID = 0;

        eventDungeonInfoDic.Clear();

        IsCreateableJumpCharacter = false;
        JumpCharacterLevel = 0;
    }

    public int StorageCount
    {
        get { return storageCount; }
        set { storageCount = value; }
    }

    public int Dia
    {
        get { return dia; }
        set
        {
            // Assigning the same value still raises OnUpdateDia, unlike Exp, which only notifies
            // on change.
            dia = value;
            if (SaveDataManager.Instance.OnUpdateDia != null)
            {
                SaveDataManager.Instance.OnUpdateDia(dia);
            }
        }
    }

    public int FriendPoint
    {
        get { return friendPoint; }
        set
        {
            friendPoint = value;
            if (SaveDataManager.Instance.OnUpdateFriendPoint != null)
            {
                SaveDataManager.Instance.OnUpdateFriendPoint(friendPoint);
            }
        }
    }

    public int CharacterSlot
    {
        get { return blankSlot; }
        set { blankSlot = value; }
    }

    public int UserID { get; set; }      // 계정의 UserIndex는 수정되지 않기 때문에 Save 하지 않는다.

    public int LatelyCID                          // 어떤 Character로 로그인을 했는지 기억
    {
        // Stored in PlayerPrefs rather than in this object, so it survives init() and is shared by
        // every account on the device; 0 when never set.
        get { return UnityEngine.PlayerPrefs.GetInt("LatelyCID", 0); }    // CID : Character ID
        set { UnityEngine.PlayerPrefs.SetInt("LatelyCID", value); }
    }

    public E_ReviewState mReviewState
    {
        get { return reviewState; }
        set { reviewState = value; }
    }

    // 핵&슬래쉬 바로가기(10레벨 이상이면 노출됨.)
    public bool IsCreateableJumpCharacter { get; set; }
    public int JumpCharacterLevel { get; set; }

    // 이벤트 던전 시간 정보
    public Dictionary<int, DEventDungeonInfo> EventDungeonInfoDic
    {
        get { return eventDungeonInfoDic; }
    }

    public int CurrentEventDungeonSeq
    {
        // 던전의 Seq 정보가 클리어 되어도 0이 아닌 값이 나오므로 UI는
        // IsCheckCurrentEventDungeonSeq()를 이용해서 검출할 것.
        get
        {
            // Returns -1 until IsCheckCurrentEventDungeonSeq() has found an open window, and keeps
            // the last found seq after that window ends.
            if (currentEventDungeonInfo != null)
            {
                return currentEventDungeonInfo.event_seq;
            }

            return -1;
        }
    }
    public DEventDungeonInfo CurrentEventDungeonInfo { get { return currentEventDungeonInfo; } }

    // UI에서 쓰기전에 이걸 먼저 체크해보자.
    // 현재 진행중인 이벤트 던전 정보가 있는지 체크!
    public bool IsCheckCurrentEventDungeonSeq()
    {
        // Also sets currentEventDungeonInfo as a side effect, so call it before reading
        // CurrentEventDungeonSeq or GetEventDungeonTime.
        if (eventDungeonInfoDic != null)
        {
            // Adds the server delay offset to local UTC ticks so the window test follows server
            // time rather than the device clock.
            long currentTick = System.DateTime.UtcNow.Ticks + NonCreateSingleton<NetworkManager>.Instance.DelayTime;

            foreach (var pair in eventDungeonInfoDic)
            {
                // Both bounds are inclusive. Dictionary order is not defined, so if windows
                // overlap, whichever matching entry is enumerated first wins. When none match, the
                // previous currentEventDungeonInfo is kept, not cleared.
                if (getTicks(pair.Value.start_dt) <= currentTick &&
                    getTicks(pair.Value.end_dt) >= currentTick)
                {
                    currentEventDungeonInfo = pair.Value;

                    return true;
                }
            }
        }

        return false;
    }

    long getTicks(long serverDT)
    {
        return Constants.TimeStampToDateTimeUtc(serverDT).Ticks;
    }

    public bool GetEventDungeonTime(out System.DateTime startTime, out System.DateTime endTime)
    {
        DEventDungeonInfo info = null;

        // Looks up by the key equal to the cached event_seq, so this assumes the dictionary is
        // keyed by event_seq; -1 never matches.
        if (eventDungeonInfoDic.ContainsKey(CurrentEventDungeonSeq))
        {
            info = eventDungeonInfoDic[CurrentEventDungeonSeq];

            startTime = Constants.TimeStampToDateTimeUtc(info.start_dt).ToLocalTime();
            endTime = Constants.TimeStampToDateTimeUtc(info.end_dt).ToLocalTime();

            return true;
        }
        else
        {
            // On failure both outs are the same local "now", so callers must check the return
            // value rather than the times.
            startTime = System.DateTime.Now;
            endTime = System.DateTime.Now;

            return false;
        }
    }

    /// <summary> 용사의 친구 선물하기 선물횟수: 토,일 2회 / 기본 1회. 현재 몇회 했는지를 체크
    /// </summary>
    public byte DailyFriendPointCount { get; set; }
}
