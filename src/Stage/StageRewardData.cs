/*
 * Serializable reward description for one stage: first-clear item ids, a completion item count,
 * and string lists for weapon, Amr, Shd and potion entries.
 */
using System;
using System.Collections.Generic;

namespace Stage
{
    [Serializable]
    public class StageRewardData
    {
        public int StageNumber;
        public List<int> StageFirstRewardItemList;
        public int StageCompleteItemCount;
        public List<string> StageWeaponList;
        public List<string> StageAmrList;
        public List<string> StageShdList;
        public List<string> StagePotionList;

        public StageRewardData() { }

        /// <summary>
        /// Makes new lists so the copy's lists can change independently; a null list in the source
        /// makes the List constructor throw ArgumentNullException.
        /// </summary>
        public StageRewardData(StageRewardData data)
        {
            StageNumber = data.StageNumber;
            StageFirstRewardItemList = new List<int>(data.StageFirstRewardItemList);
            StageCompleteItemCount = data.StageCompleteItemCount;
            StageWeaponList = new List<string>(data.StageWeaponList);
            StageAmrList = new List<string>(data.StageAmrList);
            StageShdList = new List<string>(data.StageShdList);
            StagePotionList = new List<string>(data.StagePotionList);
        }
    }
}
