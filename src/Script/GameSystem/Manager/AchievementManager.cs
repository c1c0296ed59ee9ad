/*
 * Holds the player's achievement progress per category and exchanges it with the server.
 * onAchieveList rebuilds the category lists by matching every achievement definition from
 * AchievementDataManager against the records the server sent. The query methods read these lists
 * for counts, completion percentages and a grouped progress view. SendAchieveReward stores the id
 * it sends so onAchieveReward can mark that entry as received, which ties each reward reply to the
 * latest request. UI listens through onUpdateAchieveList and onUpdateAchieveNew.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Script.Data.Manager;
using Script.Data.Enum;
using Script.UI.MessageBox;
using Script.UI.Notice;
using Script.Data.Achieve;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace Script.GameSystem.Manager
{
    public class AchievementManager : Base.BaseManager<AchievementManager>
    {
        /// <summary>
        /// Filled only by onAchieveList through addAchieveInfo; a category has a key only once at
        /// least one record has been filed under it.
        /// </summary>
        private Dictionary<E_AchievementCategory, List<DUserAchieve>> achievementDic = new Dictionary<E_AchievementCategory, List<DUserAchieve>>();

        #region Actions
        public Action<bool> onUpdateAchieveNew;
        public Action<bool> onUpdateAchieveList;
        #endregion

        /// <summary>
        /// The setter notifies onUpdateAchieveNew only when the value changes, so setting true
        /// twice fires once.
        /// </summary>
        public bool IsNewAchieve
        {
            get 
            { 
                return isNewAchieve; 
            }
            set
            {
                if (isNewAchieve == value)
                {
                    return;
                }
                isNewAchieve = value;

                CustomUtils.Execute<bool>(onUpdateAchieveNew, isNewAchieve);
            }
        }

        /// <summary>
        /// Id from the latest SendAchieveReward, read back by onAchieveReward.
        /// </summary>
        private int achieve_id;
        private bool isNewAchieve = false;

        protected override void addEvent()
        {
            Protocol.ACHIEVE_LIST.AddEvent(onAchieveList);
            Protocol.ACHIEVE_REWARD.AddEvent(onAchieveReward);
            Protocol.ACHIEVE_NEW.AddEvent(onAchieveNew);
        }

        protected override void removeEvent()
        {
            Protocol.ACHIEVE_LIST.RemoveEvent(onAchieveList);
            Protocol.ACHIEVE_REWARD.RemoveEvent(onAchieveReward);
            Protocol.ACHIEVE_NEW.RemoveEvent(onAchieveNew);
        }

        /// <summary>
        /// Drops all progress; the lists are rebuilt by the next list response.
        /// </summary>
        protected override void clearServerData()
        {
            this.achievementDic.Clear();
        }

        void onChangeGuildID(int guildID)
        {

        }

        void onUpdateLevel(int level)
        {

        }

        /// <summary>
        /// Returns the stored list itself, so a caller that changes it changes the manager's data.
        /// Returns null for a category that was never loaded.
        /// </summary>
        public List<DUserAchieve> GetAchievementList(E_AchievementCategory category)
        {
            if (achievementDic.ContainsKey(category))
            {
                return achievementDic[category];
            }
            return null;
        }

        /// <summary>
        /// Builds a display copy with one entry per achievement group, ordered by state. The stored
        /// lists are not modified.
        /// </summary>
        public List<DUserAchieve> GetProgressAchievementList(E_AchievementCategory category)
        {
            List<DUserAchieve> AchievementList = null;

            if (GetAchievementCount(category) != 0)
            {
                AchievementList = new List<DUserAchieve>(GetAchievementList(category));
            }
            else
            {
                return null;
            }

            // Ungrouped achievements (group_id 0) are keyed by their own id. A group keeps its
            // first entry, which is replaced by any later StandByReward entry, or by the next
            // entry when the kept one is ReceivedReward. For example, group 5 listed as A
            // received, B progressing, C progressing shows B.
            Dictionary<int , DUserAchieve> dic = new Dictionary<int, DUserAchieve>();

            foreach (DUserAchieve temp in AchievementList)
            {
                DUserAchieve data = temp;

                int key = data.mAchieveData.group_id;

                if (key == 0)
                {
                    key = data.Achieve_id;

                    if (!dic.ContainsKey(key))
                    {
                        dic.Add(data.Achieve_id, data);
                    }
                }
                else
                {
                    if (!dic.ContainsKey(key))
                    {
                        dic.Add(key, data);
                        continue;
                    }

                    if (data.AchieveState == E_CompleteType.StandByReward)
                    {
                        dic[key] = data;
                        continue;
                    }

                    if (dic[key].AchieveState == E_CompleteType.ReceivedReward)
                    {
                        dic[key] = data;
                    }
                }
            }


            // Sorted by descending id and then regrouped: StandByReward first, Progressing next
            // and ReceivedReward last. FindAll keeps the id order within each group, and entries
            // in any other state are left out.
            AchievementList.Clear();
            AchievementList.AddRange(dic.Values);
            AchievementList.Sort( delegate(DUserAchieve data1 , DUserAchieve data2)
            {
                return data2.Achieve_id.CompareTo(data1.Achieve_id);
            });

            List<DUserAchieve> temp_List = new List<DUserAchieve>();

            temp_List.AddRange(AchievementList.FindAll(data => data.AchieveState == E_CompleteType.StandByReward));
            temp_List.AddRange(AchievementList.FindAll(data => data.AchieveState == E_CompleteType.Progressing));
            temp_List.AddRange(AchievementList.FindAll(data => data.AchieveState == E_CompleteType.ReceivedReward));
            return temp_List;
        }


        public int GetAchievementCount(E_AchievementCategory category)
        {
            List<DUserAchieve> AchievementList = GetAchievementList(category);
            if (AchievementList != null)
                return AchievementList.Count;
            return 0;
        }

        /// <summary>
        /// Counts entries in the category whose definition has this group_id; returns 0 when the
        /// category is not loaded.
        /// </summary>
        public int GetAchievementGroupSize(E_AchievementCategory category, int group_id)
        {
            List<DUserAchieve> AchievementList = GetAchievementList(category);
            if (AchievementList == null) return 0;

            int result = AchievementList.FindAll(achieve => 
                {
                    DUserAchieve temp = achieve;
                    AchievementData data = temp.mAchieveData;
                    return data.group_id == group_id;
                }).Count;

            return result;
        }

        //전체 업적 완료 %
        public int GetAchievePercent(E_AchievementCategory category)
        {
            // Percentage of the category's entries in ReceivedReward state, truncated, so 3
            // claimed out of 8 gives 37. Returns 0 when the data manager is absent, nothing is
            // claimed or the category is empty.
            if (NonCreateSingleton<AchievementDataManager>.Instance == null) return 0;
            float completedAchieveCount = (float)getCountTotalCompleteAchieve(category);
            float temp = 0f;
            if (completedAchieveCount == temp) return 0;

            int totalAchieveCount = GetAchievementCount(category);
            if (totalAchieveCount == 0) return 0;

            int result = (int)((completedAchieveCount / totalAchieveCount) * 100);
            return result;
        }

        public void SendAchieveList()
        {
            Protocol.ACHIEVE_LIST.Send(null);
        }

        public void SendAchieveReward(int achieve_id)
        {
            // Stored before sending because the reply handler finds the entry by it; a second send
            // before the reply arrives overwrites it.
            this.achieve_id = achieve_id;
            SFSObject temp = SFSObject.NewInstance();
            temp.PutInt("1", achieve_id);
            Protocol.ACHIEVE_REWARD.Send(temp);
        }

        public void SendAchieveNew()
        {
            Protocol.ACHIEVE_NEW.Send(null);
        }



        /// <summary>
        /// Rebuilds every category from scratch. User records come from array "1" of the reply, and
        /// each Daily, Weeks and Achievement definition gets its matching record or a fresh
        /// DUserAchieve created with both values 0. Server records with no matching definition are
        /// not kept. The list callback fires with true even after a failure, after the error box is
        /// shown.
        /// </summary>
        void onAchieveList(bool isSuccess, SFSObject sfsObject , ResultCode rCode)
        {
            if (isSuccess)
            {
                achievementDic.Clear();

                List<AchievementData> _AchievementTempList = new List<AchievementData>();

                _AchievementTempList.AddRange(NonCreateSingleton<AchievementDataManager>.Instance.GetAchievementDataList(E_AchievementCategory.Daily));
                _AchievementTempList.AddRange(NonCreateSingleton<AchievementDataManager>.Instance.GetAchievementDataList(E_AchievementCategory.Weeks));
                _AchievementTempList.AddRange(NonCreateSingleton<AchievementDataManager>.Instance.GetAchievementDataList(E_AchievementCategory.Achievement));

                List<DUserAchieve> _tempList = new List<DUserAchieve>();

                ISFSArray achieveListArray = null;

                if (sfsObject.ContainsKey("1"))
                {
                    achieveListArray = sfsObject.GetSFSArray("1");

                    for (int i = 0; i < achieveListArray.Count; i++)
                    {
                        _tempList.Add(new DUserAchieve(achieveListArray.GetSFSObject(i)));
                    }
                }

                foreach (var data in _AchievementTempList)
                {
                    DUserAchieve _findAchieve;
                    {
                        var tempAchieveData = data;
                        _findAchieve = _tempList.Find(userAchieve => (userAchieve.Achieve_id == tempAchieveData.achieve_id));
                        if (_findAchieve == null)
                        {
                            _findAchieve = new DUserAchieve(tempAchieveData.achieve_id, 0, 0);
                        }
                    }

                    addAchieveInfo(_findAchieve);
                }
            }
            else
            {
                MessageBoxUIManager.ShowOK(rCode.Message);
            }

            CustomUtils.Execute<bool>(onUpdateAchieveList, true);
        }

        /// <summary>
        /// Marks the stored achieve_id as ReceivedReward in its category list and shows a notice.
        /// The list callback fires with false in both the success and the failure case.
        /// </summary>
        void onAchieveReward(bool isSuccess, SFSObject sfsObject , ResultCode rCode)
        {
            if (isSuccess)
            {
                ADBrixManager.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.CompleteFirstAchievement);

                AchievementData achieveData = NonCreateSingleton<AchievementDataManager>.Instance.GetAchievement(achieve_id);
                int index = achievementDic[achieveData.achieve_category].FindIndex(data => (data.Achieve_id == achieveData.achieve_id));

                if (index != -1)
                {
                    achievementDic[achieveData.achieve_category][index].AchieveState = E_CompleteType.ReceivedReward;
                }

                NoticeUIManager.ShowNotice(E_LocalizeKey.A935, true);
            }
            else
            {
                MessageBoxUIManager.ShowOK(rCode.Message);
            }

            CustomUtils.Execute<bool>(onUpdateAchieveList, false);
        }


        /// <summary>
        /// Only ever sets the flag to true; the setter raises onUpdateAchieveNew if the flag was
        /// false.
        /// </summary>
        void onAchieveNew(bool isSuccess, SFSObject sfsObject , ResultCode rCode)
        {
            if (isSuccess)
            {
                IsNewAchieve = true;
            }
            else
            {
                MessageBoxUIManager.ShowOK(rCode.Message);
            }
        }

        /// <summary>
        /// Counts entries in ReceivedReward state; this is the numerator of GetAchievePercent.
        /// </summary>
        private int getCountTotalCompleteAchieve(E_AchievementCategory category)
        {
            int count = 0;

            if (!achievementDic.ContainsKey(category))
            {
                return 0;
            }

            for (int i = 0; i < achievementDic[category].Count; i++)
            {
                if (achievementDic[category][i].AchieveState == E_CompleteType.ReceivedReward)
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Files a record under its definition's category and creates the list on first use.
        /// Records that are null or lack a definition are logged and skipped.
        /// </summary>
        private void addAchieveInfo(DUserAchieve achieveInfo)
        {
            if (achieveInfo == null)
            {
                Constants.LogError("DUserAchieve is null");
                return;
            }

            AchievementData data
                = achieveInfo.mAchieveData;
            if (data == null)
            {
                Constants.Log("AchievementData is null");
                return;
            }

            if (!achievementDic.ContainsKey(data.achieve_category))
            {
                achievementDic.Add(data.achieve_category, new List<DUserAchieve>());
            }

            achievementDic[data.achieve_category].Add(achieveInfo);
        }
    }
}
