/*
 * Holds references for the passive skill info panel: name, description and level labels, lock
 * object and upgrade slots. It fills nothing itself; SetActive shows or hides the GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Script.UI.Skill.Data
{
    /// <summary>
    /// 패시브 스킬 정보창에 표시되는 UI
    /// </summary>
    public class PassiveSkillInfo : MonoBehaviour
    {
        public UILabel LabelSkillName;
        public UILabel LabelDescription;
        public UILabel LabelNeedLevel;
        public GameObject goLock;
        public List<SkillUpgradeSlot> UpgradeSlot = new List<SkillUpgradeSlot>();   //<! 업그레이드 슬롯

        public void SetActive(bool _active)
        {
            this.gameObject.SetActive(_active);
        }
    }
}
