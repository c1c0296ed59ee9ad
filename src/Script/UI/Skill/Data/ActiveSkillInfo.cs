/*
 * Holds Inspector-assigned references for the active skill info panel: name, damage, MP, cool
 * time, description and level labels, icon, lock object and upgrade slots. It sets no values
 * itself; SetActive only shows or hides its GameObject.
 */
using Script.GameSystem.Manager;
using System.Collections.Generic;
using UnityEngine;
namespace Script.UI.Skill.Data
{
    /// <summary>
    /// 액티브 스킬 정보창에 표시되는 UI
    /// </summary>
    public class ActiveSkillInfo : MonoBehaviour
    {
        public UILabel LabelSkillName;
        public UILabel LabelDamage;
        public UILabel LabelNeedMp;
        public UILabel LabelCoolTime;
        public UILabel LabelDescription;
        public UILabel LabelNeedLevel;
        public UITexture Icon;
        public GameObject goLock;
        public List<SkillUpgradeSlot> UpgradeSlot = new List<SkillUpgradeSlot>();   //<! 업그레이드 슬롯

        public void SetActive(bool _active)
        {
            this.gameObject.SetActive(_active);
        }
    }
}
