using Script.GameSystem.Manager;
using Sfs2X.Entities.Data;

/// <summary>
/// Applies the extended character flags straight to the global managers. The class keeps no state
/// of its own.
/// </summary>
public class DCharExtInfo
{
    public DCharExtInfo()
    {

    }

    /// <summary>
    /// friend_point_receive_count 캐릭터(우정포인트 보낸/받은 회수)
    /// send_friend_point_count 캐릭터(우정포인트 일반우편 보낸 회수)
    /// ef_tut_id 캐릭터(메인튜토리얼번호)
    /// is_league_finished 캐릭터(리그종료여부)
    /// league_invite_count 캐릭터(리그 친구초대 기간 내 완료횟수)
    /// quest_step 캐릭터(계정별 퀘스트 진행 단계)
    /// event_server_step 캐릭터(쌍방향 이벤트 서버 진행 단계)
    /// *HasSkillFree 캐릭터(스킬레벨 초기화 진행여부) 
    /// </summary>
    public static void Update(ISFSObject obj)
    {
        // Key "1" is read but never applied.
        int fpoint_rcnt = SFSObjectUtil.GetInt(obj, "1");
        byte fpost_scnt = SFSObjectUtil.GetByte(obj, "2");
        int tutorial_id = SFSObjectUtil.GetInt(obj, "3");
        byte is_league_finished = SFSObjectUtil.GetByte(obj, "4");
        byte invite_count = SFSObjectUtil.GetByte(obj, "5");
        byte q_step = SFSObjectUtil.GetByte(obj, "6");
        byte event_step = SFSObjectUtil.GetByte(obj, "7");
        byte skill_free = SFSObjectUtil.GetByte(obj, "8");

        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.SendFriendPointCount = fpost_scnt;
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.IsLeagueFinished = is_league_finished == 1;
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.LeagueInviteCount = invite_count;

        // The tutorial manager may not exist yet, so the tutorial step is applied only when it
        // does. Otherwise the value is dropped.
        if (TutorialManager.Instance != null)
            TutorialManager.Instance.SetTutorial(tutorial_id);

        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.EventServerStep = event_step;
        SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.QuestStep = q_step;

        // The flag is inverted here. A server value of 0 means the free skill reset is still
        // available.
        SkillManager.Instance.IsFreeSkillInit = skill_free == 0;
    }
}
