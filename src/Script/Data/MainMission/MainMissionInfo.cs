/*
 * Tracks the player's state in one main mission: its id, progress and completion type. The
 * matching MainMissionData definition is fetched from QuestDataManager on demand.
 */
using UnityEngine;
using Script.Data.Enum;
using Script.Data;
using Script.Data.Manager;

namespace Script.Data.MainMission
{
    public class MainMissionInfo
    {
        #region 멤버변수(데이터)
        private MainMissionData missionData;
        #endregion 멤버변수(데이터)

        #region 생성자
        #endregion 생성자

        #region 프로퍼티
        public int MissionID { get; private set; }
        public short Progress { get; private set; }
        public E_CompleteType CompleteType { get; private set; }
        public MainMissionData mMissionData
        {
            get
            {
                // The cached definition is reloaded when it is missing or when MissionID has
                // changed since it was fetched. If QuestDataManager is absent, the result is null.
                if (missionData == null || missionData.main_mission_id != MissionID)
                {
                    missionData = (NonCreateSingleton<QuestDataManager>.Instance != null ? 
                                   NonCreateSingleton<QuestDataManager>.Instance.GetMainMission(MissionID) : null);
                }
                return missionData;
            }
        }

        #endregion 프로퍼티

        #region 기능함수(Method)
        /// <summary>
        /// Sets the id first, then progress and completion type, so the next mMissionData read sees
        /// the new mission.
        /// </summary>
        public void SetMainMissionInfo(int missionID, short progress, byte compType)
        {
            MissionID = missionID;
            SetMainMissionInfo(progress, compType);
        }

        /// <summary>
        /// Updates progress and completion type only and keeps the current MissionID.
        /// </summary>
        public void SetMainMissionInfo(short progress, byte compType)
        {
            Progress = progress;
            CompleteType = Constants.ToEnum<E_CompleteType> (compType);
        }
        #endregion 멤버함수
    }
}
