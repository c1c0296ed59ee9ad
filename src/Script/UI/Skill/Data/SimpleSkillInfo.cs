/*
 * Fills one skill list entry from an ActiveSkillInfoData, taking the name, icon, level requirement
 * and the option texts for damage, MP and cool time from it. The player's saved level gates the
 * entry: below the skill's NeedLevel the lock shows and the learn button is disabled. EquipCheck
 * reads the stored SkillInfoData, so SetData must run first.
 */
using Script.Data.Enum;
using Script.Data.Manager;
using Script.Data.Skill;
using Script.GameSystem.Manager;
using Script.UI.Common;
using System.Linq;
using UnityEngine;
namespace Script.UI.Skill.Data
{
	/// <summary>
	/// 스킬 슬롯에 표시되는 UI
	/// </summary>
	public class SimpleSkillInfo : BaseLocalizeLabel, IWrapContent<ActiveSkillInfoData>
	{
		[SerializeField]
		private UITexture Icon;
		[SerializeField]
		private GameObject goLock;
		[SerializeField]
		private GameObject goEquip;
		[SerializeField]
		private UILabel LabelSkillName;
		[SerializeField]
		private UILabel LabelDamage;
		[SerializeField]
		private UILabel LabelCoolTime;
		[SerializeField]
		private UILabel LabelNeedMp;
		[SerializeField]
		private UILabel LabelNeedLevel;
		public UIButtonHelper BtnLearn;
		public ActiveSkillInfoData SkillInfoData;

		protected override void onLocalize()
		{
			var btnName = LocalUtil.ToText(E_LocalizeKey.A269);
			BtnLearn.ButtonText = btnName;
		}

		public void SetData(ActiveSkillInfoData _data)
		{
			// A null argument keeps the previous data and display unchanged.
			if (_data == null)
				return;

			SkillInfoData = _data;
			var skill = _data.Skill;

			var path = "Public/Texture/SkillIcon/" + skill.Icon;
			UICustomUtils.SetTexture(Icon, path);

			// Example: player level 9 against NeedLevel 10 shows the lock and disables learning;
			// at level 10 the lock hides and the button is enabled.
			goLock.SetActive(SaveDataManager.Instance.m_PlayerLevel < skill.NeedLevel);

			this.LabelSkillName.text = skill.Name;
			this.LabelDamage.text = _data.GetOptionValueText(SkillUpgradeType.SKILL_ATK_LEVEL);
			this.LabelNeedMp.text = _data.GetOptionValueText(SkillUpgradeType.MP_LEVEL);
			this.LabelCoolTime.text = _data.GetOptionValueText(SkillUpgradeType.SCOPE_LEVEL);

			this.LabelNeedLevel.text = "Lv. " + skill.NeedLevel;

            BtnLearn.isEnabled = SaveDataManager.Instance.m_PlayerLevel >= skill.NeedLevel;
        }

		public void EquipCheck()
		{
			goEquip.SetActive(SkillManager.Instance.EquipSkillList.Contains(SkillInfoData.SkillID));
		}

        public void SetActive(bool _active)
        {
            this.gameObject.SetActive(_active);
        }

        
	}
}
