using System;
using Sfs2X.Entities.Data;
using Script.Data.DNData;
using Script.Data.Enum;
using Script.Data.Manager;
using Script.Data.VIP;
using Script.UI.MessageBox;
using Script.UI.Town;
using Script.UI.VIPLevelUp;

namespace Script.GameSystem.Manager
{
    /// <summary>
    /// The account's VIP level and exp as the server pushes them (RESULT_VIP_UPDATE), and the
    /// benefits the level grants. A level gained is celebrated on the next town entry.
    /// </summary>
    public class VIPManager : Base.BaseManager<VIPManager>
    {
        #region Actions
        public Action<int> onUpdateVIPLevel;
        public Action<int> onUpdateVIPExp;
        #endregion

        private int vipLevel;
        private int vipExp;

        /// <summary>
        /// True from a level gained until the level-up window has been shown.
        /// </summary>
        private bool isLevelUp;

        /// <summary>
        /// False until the first update after log-in, which only sets the level.
        /// </summary>
        private bool isReceived;

        public int VIPLevel
        {
            get { return vipLevel; }
            private set
            {
                if (vipLevel == value)
                    return;
                vipLevel = value;
                CustomUtils.Execute(onUpdateVIPLevel, vipLevel);
            }
        }

        /// <summary>
        /// Exp gathered toward the next level.
        /// </summary>
        public int VIPExp
        {
            get { return vipExp; }
            private set
            {
                if (vipExp == value)
                    return;
                vipExp = value;
                CustomUtils.Execute(onUpdateVIPExp, vipExp);
            }
        }

        /// <summary>
        /// UTC timestamp in milliseconds until which the VIP exp keeps growing; 0 or a past time
        /// when it does not.
        /// </summary>
        public long ExpGetAbleTime { get; private set; }

        /// <summary>
        /// Exp this level needs to reach the next; 0 when the grade table has no row for it.
        /// </summary>
        public int NeedExp
        {
            get
            {
                VIPGradeData gradeData = VIPDataManager.Instance != null ? VIPDataManager.Instance.GetVIPGradeData(VIPLevel) : null;
                return gradeData != null ? gradeData.NeedExp : 0;
            }
        }

        /// <summary>
        /// Exp still missing to the next level, never below 0.
        /// </summary>
        public int RemainExp
        {
            get { return Math.Max(0, NeedExp - VIPExp); }
        }

        /// <summary>
        /// The benefits of the current level; null when the level grants none.
        /// </summary>
        public VIPBenefitsData MyVIPBenefitsData
        {
            get { return VIPDataManager.Instance != null ? VIPDataManager.Instance.GetVIPBenefitsData(VIPLevel) : null; }
        }

        public bool UsableAutoPotion
        {
            get { return hasBenefit(VIPBenefitsType.AUTU_PORTION_USABLE); }
        }

        public bool UseableAutoAttack
        {
            get { return hasBenefit(VIPBenefitsType.AUTO_BALLTE_USEABLE); }
        }

        /// <summary>
        /// Extra raid entries a day the level grants.
        /// </summary>
        public int RaidModeEntranceCount
        {
            get
            {
                VIPBenefitsData benefits = MyVIPBenefitsData;
                int count;
                return benefits != null && benefits.BenefitsDic.TryGetValue(VIPBenefitsType.RAID_INCREASE, out count) ? count : 0;
            }
        }

        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        protected override void addEvent()
        {
            Protocol.RESULT_VIP_UPDATE.AddEvent(onVIPUpdate);
            _addTownAction(Base.TownEvent.E_TownEvent.VIPLevelUp, showVIPLevelUpUI);
        }

        protected override void removeEvent()
        {
            Protocol.RESULT_VIP_UPDATE.RemoveEvent(onVIPUpdate);
        }

        protected override void clearServerData()
        {
            VIPLevel = 0;
            VIPExp = 0;
            ExpGetAbleTime = 0;
            isLevelUp = false;
            isReceived = false;
        }

        private bool hasBenefit(VIPBenefitsType type)
        {
            VIPBenefitsData benefits = MyVIPBenefitsData;
            return benefits != null && benefits.BenefitsDic.ContainsKey(type);
        }

        /// <summary>
        /// Keys: "1" level (int), "2" exp (int), "3" exp time (long), each only when sent. The first
        /// update after log-in sets the level without a celebration.
        /// </summary>
        private void onVIPUpdate(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (!isSuccess)
            {
                MessageBoxUIManager.ShowOK(rCode.Message);
                return;
            }

            if (sfsObject.ContainsKey("3"))
                ExpGetAbleTime = sfsObject.GetLong("3");
            if (sfsObject.ContainsKey("2"))
                VIPExp = sfsObject.GetInt("2");
            if (sfsObject.ContainsKey("1"))
            {
                int level = sfsObject.GetInt("1");
                bool isGain = isReceived && level > VIPLevel;
                VIPLevel = level;
                if (isGain)
                {
                    isLevelUp = true;
                    _executeTownAction();
                }
            }
            isReceived = true;
        }

        /// <summary>
        /// Town action: shows the level-up window once for a level gained; closing it lets the
        /// next town pop-up show.
        /// </summary>
        private bool showVIPLevelUpUI()
        {
            if (!isLevelUp)
                return false;

            if (TutorialManager.Instance != null && TutorialManager.Instance.NowTutorial != E_TutorialType.NONE)
                return false;

            if (TownUIManager.Instance == null)
                return false;

            VIPLevelUpUIManager.CreateUI(instance =>
            {
                instance.onDestroyUI = _executeTownAction;
                isLevelUp = false;
            });
            return true;
        }
    }
}
