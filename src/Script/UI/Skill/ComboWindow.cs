/*
 * Shows the chain-combo table for the player's job. Level values and attack-increase percentages
 * come from ChainComboManager and fill two label lists assigned in the inspector. One of four job
 * panels is then made visible. All of this happens once in init, and the other overrides are
 * empty, so the window does not refresh when it is shown again.
 */
using UnityEngine;
using Script.GameSystem.Manager;
using System.Collections.Generic;
using Script.GameSystem.Job;

namespace Script.UI.Skill
{
    public class ComboWindow : UI.Base.WindowObject
    {
        [SerializeField]
        private List<UILabel> LevelLIst = new List<UILabel>();
        [SerializeField]
        private List<UILabel> DamageList = new List<UILabel>();
        /// <summary>
        /// Uses job value 0 when CharacterManager has no instance; otherwise reads the job stored
        /// in the player's save data.
        /// </summary>
        private BaseJob.E_Job job
        {
            get { return (BaseJob.E_Job)(CharacterManager.Instance != null ? (int)SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Job : 0); }
        }

        protected override void init()
        {
            // Every job panel is hidden first, so only the one picked by the switch below stays
            // visible; a job that matches no case leaves all four hidden.
            CustomUtils.SetActive(GetUIContainer.Get<Transform>("Knight").gameObject, false);
            CustomUtils.SetActive(GetUIContainer.Get<Transform>("Warrior").gameObject, false);
            CustomUtils.SetActive(GetUIContainer.Get<Transform>("Magician").gameObject, false);
            CustomUtils.SetActive(GetUIContainer.Get<Transform>("Thief").gameObject, false);
            if (ChainComboManager.Instance == null)
                return;

            var LevelList = ChainComboManager.Instance.GetLevel(job);
            var damageList = ChainComboManager.Instance.GetAtkIncPer(job);

            for (int i = 0; i < LevelList.Count; ++i)
            {
                UICustomUtils.SetText(LevelLIst[i], i >= LevelLIst.Count ? null :  LevelList[i].ToString());
            }

            for (int i = 0; i < damageList.Count; ++i)
            {
                // The stored fraction is scaled to a whole percentage before it is formatted, e.g.
                // 0.15 becomes 15.
                UICustomUtils.SetText(DamageList[i], i >= DamageList.Count ? null :  LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A284, Mathf.RoundToInt(damageList[i] * 100) ));
            }

            switch (job)
            {
                case BaseJob.E_Job.Knight:
                    CustomUtils.SetActive(GetUIContainer.Get<Transform>("Knight").gameObject, true);
                    break;
                case BaseJob.E_Job.Warrior:
                    CustomUtils.SetActive(GetUIContainer.Get<Transform>("Warrior").gameObject, true);
                    break;
                // Mage and BattleMage share the Magician panel, and Rogue and Assassin share the
                // Thief panel.
                case BaseJob.E_Job.Mage:
                case BaseJob.E_Job.BattleMage:
                    CustomUtils.SetActive(GetUIContainer.Get<Transform>("Magician").gameObject, true);
                    break;
                case BaseJob.E_Job.Rogue:
                case BaseJob.E_Job.Assassin:
                    CustomUtils.SetActive(GetUIContainer.Get<Transform>("Thief").gameObject, true);
                    break;
            }
        }

        protected override void destroy()
        {
        }

        protected override void overrideShowWindow(bool show)
        {
        }

        protected override void onLocalize()
        {
        }
    }
}
