using Script.Data.Manager;
using Script.Data.Skill;
using UnityEngine;

namespace Script.UI.Skill.Data
{
	/// <summary>
	/// 스킬 장착창에 있는 스킬 슬롯.
	/// 스킬 옵션창이 열렸을 때 스킬을 장착할 수 있는 슬롯.
	/// </summary>
	public class EquipSkillSlot : MonoBehaviour
	{
		#region Public Field

		/// <summary>
		/// 스킬 아이템이 부여받은 슬롯 순서 번호 (0~5)
		/// </summary>
		public int SlotIndex	{ get; set; }

		#endregion

		#region Private Field

		/// <summary>
		/// Icon이 표시될 텍스쳐
		/// </summary>
		[SerializeField]
        private UITexture			Icon = null;

		/// <summary>
		/// Highlight처럼 표시되는 오브젝트
		/// </summary>
		[SerializeField]
		private GameObject			select = null;

        /// <summary>
        /// Setting the same code again is ignored, so the icon is not reloaded.
        /// </summary>
        private int skillCode;

        public int mSkillCode
        {
            get { return skillCode; }
            private set
            {
                if (skillCode == value)
                    return;

                skillCode = value;
                updateSlot();
            }
        }

        #endregion

        #region Functions

        public void SetData(int skillCode)
		{
			mSkillCode = skillCode;
		}

		private void updateSlot()
		{
			// Code 0 marks an empty slot; a missing data manager or unknown skill also clears the
			// icon and hides the highlight.
			var activeSkill = skillCode == 0 ? null : SkillDataManager.Instance != null ? SkillDataManager.Instance.GetSkill<Active>(skillCode) : null;
			var iconPath = activeSkill != null ? "Public/Texture/SkillIcon/" + activeSkill.Icon : null;

			UICustomUtils.SetTexture(Icon, iconPath);
			select.SetActive(activeSkill != null);
		}
		
		#endregion
	}
}
