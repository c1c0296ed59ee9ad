/*
 * Holds the player's skill state on the client: the skill point balance, the learned skill level
 * records and the four equipped active skill slots. Requests to level up, change slots, buy points
 * or reset skills are sent to the server only after a confirmation box, and local state changes
 * only when the server answers. Level-up and slot changes are handled in per-call callbacks, while
 * point buying and reset replies come through handlers registered in addEvent. Two lazily built
 * caches derive from the skill list and slots and are cleared to null whenever that data is
 * replaced. The public Action fields tell the UI what changed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Script.Data.Manager;
using Script.UI.Common;
using Script.Data.Item;
using Script.Data.Enum;
using Script.UI.MessageBox;
using Script.UI.TouchNotice;
using Script.Data.Skill;
using Script.GameSystem.Manager.Base;

//==================================================================================================
/// <summary>
/// 캐릭터 스킬 매니저
/// </summary>
//==================================================================================================
namespace Script.GameSystem.Manager
{
    public class SkillManager : BaseManager<SkillManager>
    {
        #region Constanst

        /// <summary>
        /// Number of equip slots; slot lists sent to the server or applied locally must have
        /// exactly this many entries.
        /// </summary>
        public const int COUNT_OF_EQUIP_SKILL_SLOT = 4;

        #endregion
        #region Variables

        private int skillPoint;
        private SkillInfoData totalPassiveSkillData;
        /// <summary>
        /// Cache for EquipActiveSkillLIst; it is cleared to null when slots or skill levels change.
        /// </summary>
        private List<ActiveSkillInfoData> equipActiveSkillLIst;

        /// <summary>
        /// Raised with the new value by the SkillPoint setter on every assignment, even when the
        /// value is unchanged.
        /// </summary>
        public Action<int> onUpdateSkillPoint;
        public Action onChangedSkillLevel;
        public Action onResetSkill;
        public Action onChangedSkillEquipInfo;

        public List<SkillSettingData> SkillSettingDataList = new List<SkillSettingData>();
        /// <summary>
        /// Learned skill level records, with at most one entry per SkillID because AddSkillInfoData
        /// replaces by ID.
        /// </summary>
        private List<SkillInfoData> skillInfoDataList = new List<SkillInfoData>();
        /// <summary>
        /// The constructor argument sets capacity only, so the list stays empty until
        /// clearSkillData fills four zeros or SetEquipSkill replaces it. A zero means an empty
        /// slot.
        /// </summary>
        public List<int> EquipSkillList = new List<int>(COUNT_OF_EQUIP_SKILL_SLOT);

        #endregion
        #region Properties

        public bool IsFreeSkillInit
        {
            get;
            set;
        }

        public int SkillPoint
        {
            get
            {
                return skillPoint;
            }
            set
            {
                skillPoint = value;
                if (onUpdateSkillPoint != null)
                {
                    onUpdateSkillPoint(skillPoint);
                }
            }
        }

        public int SkillPointBuyCount
        {
            get;
            set;
        }

        public SkillInfoData TotalPassiveSkillData
        {
            get
            {
                if (totalPassiveSkillData == null)
                {
                    // Starts from a zero instance and adds every passive record with
                    // SkillInfoData's + operator. The sum is kept until the field is set back to
                    // null.
                    totalPassiveSkillData = SkillInfoData.NewInstance(0);

                    for (int i = 0; i < skillInfoDataList.Count; i++)
                    {
                        if (skillInfoDataList[i] is PassiveSkillInfoData)
                        {
                            totalPassiveSkillData += skillInfoDataList[i];
                        }
                    }
                }
                return totalPassiveSkillData;
            }
        }

        public List<ActiveSkillInfoData> EquipActiveSkillLIst
        {
            get
            {
                if (equipActiveSkillLIst == null)
                {
                    equipActiveSkillLIst = new List<ActiveSkillInfoData>();
                    // One entry per slot in slot order. An entry is null where no stored record
                    // with that ID is an ActiveSkillInfoData, which includes empty zero slots
                    // unless a record with ID 0 exists.
                    for (int i = 0; i < EquipSkillList.Count; i++)
                    {
                        equipActiveSkillLIst.Add(GetSkillInfo<ActiveSkillInfoData>(EquipSkillList[i]));
                    }
                }

                return equipActiveSkillLIst;
            }
        }

        /// <summary>
        /// 하나라도 스킬을 배웠는가
        /// </summary>
        public bool IsSkillLearn
        {
            get
            {
                foreach (SkillInfoData skillInfo in skillInfoDataList)
                {
                    if (skillInfo.IsLearn)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        #endregion

        #region Function

        /// <summary>
        /// 스킬을 학습할수 있는 레벨이 되었다면 착용중이 아닌 스킬은 자동으로 착용 시킬다
        /// </summary>
        public void UpdateSkillLevel(int level)
        {
            //  최초 1레벨은 계산하지 않는다
            if (level == 1) { return; }

            // Finds only the active skill whose NeedLevel equals this exact level, so each
            // level-up can auto-equip at most one skill.
            var equipSkill = NonCreateSingleton<SkillDataManager>.Instance.ActiveList.Find(skillInfo => skillInfo.NeedLevel == level);
            if (equipSkill == null) { return; }

            if (EquipSkillList.Contains(equipSkill.Num) == true) { return; }

            // Edits a copy so EquipSkillList stays unchanged until the server confirms the new
            // slots.
            var updateEquipSkillList = new List<int>(EquipSkillList);
            // Example: slots [101,0,0,0] and new skill 205 become [101,205,0,0]. If every slot is
            // filled, the copy matches the current list and SendSkillSlotChange returns without
            // sending.
            for (int i = 0; i < updateEquipSkillList.Count; i++)
            {
                //  비어있는 슬롯에 자동 착용
                if (updateEquipSkillList[i] == 0)
                {
                    updateEquipSkillList[i] = equipSkill.Num;
                    // The notice and the push flag are set here, before the server has answered
                    // the slot change.
                    TouchNoticeUIManager.ShowImageNotice("Public/Texture/SkillIcon/" + equipSkill.Icon, LocalUtil.ToText(E_LocalizeKey.A670, equipSkill.Name));

                    NonCreateSingleton<PushNotification>.Instance.CharNotice |= PushNotification.E_CharNotice.SkillLearn;
                    break;
                }
            }

            SendSkillSlotChange(updateEquipSkillList);
        }

        #endregion

        #region Event
        protected override void addEvent()
        {
            Protocol.SKILL_POINT_BUY.AddEvent(onSkillPointBuy);
            Protocol.SKILL_INIT.AddEvent(onSkillInit);
        }

        protected override void removeEvent()
        {
            Protocol.SKILL_POINT_BUY.RemoveEvent(onSkillPointBuy);
            Protocol.SKILL_INIT.RemoveEvent(onSkillInit);
        }

        protected override void clearServerData()
        {
            SkillPoint = 0;
            SkillPointBuyCount = 0;
            // Resets the cached data too, so the getters rebuild from empty data.
            clearSkillData();
        }

        void clearSkillData()
        {
            skillInfoDataList.Clear();
            EquipSkillList.Clear();
            // Restores four empty slots so slot-indexed code keeps working after a clear or a
            // reset.
            for (int i = 0; i < COUNT_OF_EQUIP_SKILL_SLOT; i++)
            {
                EquipSkillList.Add(0);
            }

            IsFreeSkillInit = false;

            totalPassiveSkillData = null;
            equipActiveSkillLIst = null;
        }

        #endregion

        #region SkillInfo

        public SkillSettingData GetSkillSettingData(string SkillName)
        {
            return SkillSettingDataList.Find(data => data.SkillName == SkillName);
        }

        public string GetEquipSkillIcon(int index)
        {
            // Every failure path returns null, and callers must handle it.
            if (NonCreateSingleton<SkillDataManager>.Instance == null)
            {
                Constants.LogError("스킬 데이터 매니저가 존재하지 않습니다.");
                return null;
            }

            if (index < 0 || index >= EquipSkillList.Count)
            {
                Constants.LogError("스킬 인덱스 에러 : ", index, ", 현재 스킬 총 Count : ", EquipSkillList.Count);
                return null;
            }

            var skillInfo = NonCreateSingleton<SkillDataManager>.Instance.GetSkill(EquipSkillList[index]);
            if (skillInfo == null)
            {
                // Slot value 0 is an empty slot and returns null without a warning.
                if (EquipSkillList[index] != 0)
                {
                    Constants.LogWarning("스킬이 존재하지 않습니다. : ", EquipSkillList[index]);
                }
                return null;
            }

            return skillInfo.Icon;
        }
        #endregion
        #region Function

        /// <summary>
        /// SkillInfo 추가 or 업데이트
        /// </summary>
        public void AddSkillInfoData(SkillInfoData infoData)
        {
            if (infoData == null)
            {
                return;
            }

            // A record with the same SkillID is removed and the new one is added at the end, so
            // list order is not stable. The caches are not reset here; callers such as
            // SendSkillLevelUp reset them themselves.
            SkillInfoData existItem = GetSkillInfo(infoData.SkillID);
            if (existItem != null)
            {
                skillInfoDataList.Remove(existItem);
            }

            skillInfoDataList.Add(infoData);
        }

        public void SetEquipSkill(params int[] skillIDs)
        {
            if (skillIDs == null) { return; }
            
            if (skillIDs.Length != COUNT_OF_EQUIP_SKILL_SLOT)
            {
                Constants.LogError("스킬 장착 슬롯 개수가 일치하지 않습니다. ", skillIDs.Length);
                return;
            }

            // Clear empties the old list instance before a new one is assigned. Any code still
            // holding the old reference will see it empty.
            EquipSkillList.Clear();
            EquipSkillList = new List<int>(skillIDs);

            for (int i = 0; i < EquipSkillList.Count; i++)
            {
                // Empty slots need no level record.
                if (EquipSkillList[i] == 0) { continue; }

                //  레벨 데이터가 존재하는 스킬만 가지고 있는다
                if (GetSkillInfo(skillIDs[i]) == null)
                {
                    // An equipped skill with no stored record gets one built from its ID alone.
                    // This keeps GetSkillInfo from returning null for equipped slots.
                    DCharSkillLevel charSkill = new DCharSkillLevel(skillIDs[i]);
                    AddSkillInfoData(charSkill.ToSkillInfoData());
                }
            }

            // Slot contents changed, so the active-skill cache is rebuilt on next access.
            equipActiveSkillLIst = null;
        }

        /// <summary>
        /// 스킬 정보 가져오기
        /// </summary>
        public SkillInfoData GetSkillInfo(int skillID)
        {
            return skillInfoDataList.Find(data => data.SkillID == skillID);
        }

        public T GetSkillInfo<T>(int skillID) where T : SkillInfoData
        {
            SkillInfoData data = GetSkillInfo(skillID);
            if (data == null)
            {
                return null;
            }

            // Returns null both when the ID is unknown and when the stored record is a different
            // subtype.
            return data is T ? data as T : null;
        }

        #endregion

        #region Packet

        public void SendSkillLevelUp(int skillCode, SkillUpgradeType upgradeType)
        {
            // Nothing is sent until the player accepts the yes/no box. The box also shows the
            // upgrade's cost in skill points through the last callback.
            string message = LocalUtil.ToText(E_LocalizeKey.A330);

            MessageBoxUIManager.ShowYesNo(string.Format(message),
                () =>
                {
                    var sfsObject = Sfs2X.Entities.Data.SFSObject.NewInstance();
                    // Request keys: "1" is the skill code and "2" is the upgrade type's byte key.
                    // In the reply, "1" is the new skill point total and "2" is a nested object
                    // holding the updated level record.
                    sfsObject.PutInt("1", skillCode);
                    sfsObject.PutByte("2", upgradeType.Key);

                    Protocol.SKILL_LEVELUP.Send(sfsObject, (isSuccess, sfsObject1, rCode) =>
                    {
                        if (isSuccess)
                        {
                            SkillPoint = sfsObject1.GetInt("1");

                            DCharSkillLevel charSkill = new DCharSkillLevel(sfsObject1.GetSFSObject("2"));
                            AddSkillInfoData(charSkill.ToSkillInfoData());

                            // Both caches may depend on the changed record, so both are dropped
                            // before listeners are notified.
                            equipActiveSkillLIst = null;
                            totalPassiveSkillData = null;

                            CustomUtils.Execute(onChangedSkillLevel);
                        }
                        else
                        {
                            MessageBoxUIManager.ShowOK(rCode.Message);
                        }
                    });
                }, null, null, null, (instance) =>
                {
                    instance.InitCost(LocalUtil.ToText(E_LocalizeKey.A416), upgradeType.sp, E_CoinType.SkillPoint);
                });
        }

        public void SendSkillSlotChange(List<int> changedEquipList)
        {
            // Returns early when nothing changed, which also covers UpdateSkillLevel finding no
            // empty slot.
            if (CustomUtils.ListEquals(EquipSkillList, changedEquipList) == true)
            {
                return;
            }

            if (changedEquipList.Count != COUNT_OF_EQUIP_SKILL_SLOT)
            {
                Constants.LogError("스킬 장착 슬롯 개수가 일치하지 않습니다. ", changedEquipList.Count);
                return;
            }

            int[] arrEquip = changedEquipList.ToArray();
            var sfsObject = Sfs2X.Entities.Data.SFSObject.NewInstance();
            sfsObject.PutIntArray("1", arrEquip);

            Protocol.SKILL_SLOT_CHANGE.Send(sfsObject, (isSuccess, sfsObject1, rCode) =>
            {
                if (isSuccess)
                {
                    // The array that was sent is applied locally only after the server accepts it.
                    SetEquipSkill(arrEquip);
                }
                else
                {
                    MessageBoxUIManager.ShowOK(rCode.Message);
                }

                // Raised after both success and failure, so listeners refresh either way.
                CustomUtils.Execute(onChangedSkillEquipInfo);
            });
        }

        public void SendSkillPointBuy()
        {
            // Does nothing without loaded player data.
            if (SaveDataManager.IsPlayerData == false) { return; }

            // A missing setting reads as -1. Because the purchase count starts at 0 and only
            // rises, the limit check then fails and the limit notice is shown.
            int buyLimit = BasisType.SKILL_POINT_BUY_LIMIT.GetInt(-1);
            int needDia = BasisType.SKILL_POINT_BUY_DIA.GetInt(-1);

            if (SkillPointBuyCount < buyLimit)
            {
                // The message shows the remaining purchases. For example, a limit of 5 and a count
                // of 3 show 2.
                string message = LocalUtil.ToText(E_LocalizeKey.A333, buyLimit - SkillPointBuyCount);
                MessageBoxUIManager.ShowYesNo(message,
                () =>
                {
                    // The diamond balance is checked on the client when the player confirms. A
                    // shortfall shows the missing amount, for example 30 needed with 12 owned
                    // shows 18, and nothing is sent.
                    if (SaveDataManager.Instance.SaveData.Dia < needDia)   //    다이아가 부족합니다
                    {
                        LocalUtil.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A90, (needDia - SaveDataManager.Instance.SaveData.Dia)));
                        return;
                    }
                    else
                    {
                        // The reply arrives through onSkillPointBuy, which addEvent registers.
                        Protocol.SKILL_POINT_BUY.Send();
                    }
                }, null, null, null, (instance) =>
                {
                    instance.InitCost(LocalUtil.ToText(E_LocalizeKey.A414), needDia, E_CoinType.Dia);
                });
            }
            else
            {
                LocalUtil.ShowNotice(E_LocalizeKey.A334);
            }
        }

        public void SendSkillInit()
        {
            if (SaveDataManager.IsPlayerData == false) { return; }

            int skillInitDia = BasisType.SKILL_INIT_DIA.GetInt(-1);

            string message;
            // IsFreeSkillInit changes only the message text; the diamond check and the cost shown
            // below run in both cases.
            if (IsFreeSkillInit == true)
            {
                message = string.Empty;
            }
            else
            {
                message = LocalUtil.ToText(E_LocalizeKey.A332);
            }
            MessageBoxUIManager.ShowYesNo(message,
                () =>
                {
                    if (SaveDataManager.Instance.SaveData.Dia < skillInitDia)   //    다이아가 부족합니다
                    {
                        LocalUtil.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A90, (skillInitDia - SaveDataManager.Instance.SaveData.Dia)));
                        return;
                    }
                    else
                    {
                        // The reply is handled by onSkillInit rather than a per-call callback.
                        Protocol.SKILL_INIT.Send();
                    }
                }, null, null, null, (instance) =>
                {
                    instance.InitCost(LocalUtil.ToText(E_LocalizeKey.A415), skillInitDia, E_CoinType.Dia);
                });
        }

        private void onSkillPointBuy(bool isSuccess, Sfs2X.Entities.Data.SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                NonCreateSingleton<ADBrixManager>.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.BuyFirstSkillPoint);
                NonCreateSingleton<ADBrixManager>.Instance.retention(ADBrixManager.ADBrixRetention.Buy_SkillPoint);

                // Reply keys: "1" is the new diamond balance and "2" is the new skill point total.
                // Both are taken from the server instead of being computed locally.
                SaveDataManager.Instance.SaveData.Dia = sfsObject.GetInt("1");
                SkillPoint = sfsObject.GetInt("2");
                // Counted locally, so SendSkillPointBuy's remaining-count check stays current
                // without a round trip.
                SkillPointBuyCount += 1;
                LocalUtil.ShowNotice(E_LocalizeKey.A336);
                SoundManager.Instance.PlayEffect(E_SoundPath.S4);
            }
            else
            {
                MessageBoxUIManager.ShowOK(rCode.Message);
            }
        }

        private void onSkillInit(bool isSuccess, Sfs2X.Entities.Data.SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess == true)
            {
                NonCreateSingleton<ADBrixManager>.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.Buy_FirstResetSkill);
                NonCreateSingleton<ADBrixManager>.Instance.retention(ADBrixManager.ADBrixRetention.ResetSkill);

                // Clears records, slots and caches before the server's balances are applied, so
                // listeners raised below see the reset state with the new point total.
                clearSkillData();
                SaveDataManager.Instance.SaveData.Dia = sfsObject.GetInt("1");
                SkillPoint = sfsObject.GetInt("2");
                // onResetSkill is raised before onChangedSkillLevel.
                CustomUtils.Execute(onResetSkill);
                CustomUtils.Execute(onChangedSkillLevel);

                LocalUtil.ShowNotice(E_LocalizeKey.A335);
                SoundManager.Instance.PlayEffect(E_SoundPath.S4);
            }
            else
            {
                MessageBoxUIManager.ShowOK(rCode.Message);
            }
        }

        private void makeEffect(ref GameObject effectGo, Transform parent, string effectName, string name)
        {
            if (CharacterManager.Instance == null) { return; }

            // The effect is parented to the given transform and zeroed in local space. It starts
            // inactive, and the new object is returned through the ref argument.
            effectGo = Instantiate(CharacterManager.Instance.GetEffects(effectName)) as GameObject;
            Transform transform = effectGo.transform;
            effectGo.name = name;

            transform.parent = parent;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;

            effectGo.SetActive(false);
        }

        private bool isActive(GameObject go)
        {
            // A null object counts as inactive.
            return go != null ? go.activeSelf : false;
        }
        #endregion
    }
}
