/*
 * Owns the skill screen's six windows and routes events between them. init fetches each window,
 * wires the tab, exit and selection callbacks, shows the main, learn, info and point windows, and
 * subscribes to SkillManager's reset and level events, which destroy removes. Tab changes decide
 * which windows are visible, learn selections feed the info window, and level changes refresh both
 * and reread character stats.
 */
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;
using UnityEngine;

namespace Script.UI.Skill
{
    public class SkillUIManager : UIManagerSingleton<SkillUIManager>
    {
        public const string PATH_OF_SKILL_TEXTURE = "Public/Texture/SkillIcon/";

        #region Private Field

        private SkillWindow mSkillWindow;
        private SkillEquipWindow mSkillEquipWindow;
        private SkillLearnWindow mSkillLearnWindow;
        private SkillInfoWindow mSkillInfoWindow;
        private SkillPointWindow mSkillPointWindow;
        private ComboWindow mComboWindow;

        #endregion Private Field

        #region Functions

        protected override void init()
        {
            mSkillWindow = GetWindow<SkillWindow>();
            mSkillEquipWindow = GetWindow<SkillEquipWindow>();
            mSkillLearnWindow = GetWindow<SkillLearnWindow>();
            mSkillInfoWindow = GetWindow<SkillInfoWindow>();
            mSkillPointWindow = GetWindow<SkillPointWindow>();
            mComboWindow = GetWindow<ComboWindow>();

            mSkillWindow.onChangeTab = onChangeTab;
            mSkillWindow.onClickedExit = onClickedExit;
            mSkillLearnWindow.onUpdateSkillInfo = onUpdateSkillInfo;

            mSkillWindow.ShowWindow();
            mSkillLearnWindow.ShowWindow();
            mSkillInfoWindow.ShowWindow();
            mSkillPointWindow.ShowWindow();
            
            if (SkillManager.IsInatance)
            {
                SkillManager.Instance.onResetSkill += onResetSkill;
                SkillManager.Instance.onChangedSkillLevel += onChangedSkillLevel;
            }

            // Masking with 0x7F keeps the low seven bits of the notice flags and clears the
            // highest one; for example, 0x81 becomes 0x01.
            PushNotification.Instance.CharNotice = (PushNotification.E_CharNotice)((byte)PushNotification.Instance.CharNotice & 0x7F);
		}

        protected override void destroy()
        {
            // Removes the handlers added in init, so SkillManager stops calling into this manager
            // once it is destroyed.
            if (SkillManager.IsInatance)
            {
                SkillManager.Instance.onResetSkill -= onResetSkill;
                SkillManager.Instance.onChangedSkillLevel -= onChangedSkillLevel;
            }
        }

        protected override void __setVisible(bool visible)
        {

        }

        /// <summary>
        /// 탭을 선택. 상세 탭이 초기화될 때 지정한 스킬이 선택되도록 합니다.
        /// </summary>
        /// <param name="tab"></param>
        /// <param name="skillID"></param>
        public void SelectTab(E_Tab tab, int skillID)
        {
            // The skill selection is stored as a callback that runs when the learn window
            // initializes its detail tab. It is set before the tab switch so it is already in
            // place when that switch happens.
            mSkillLearnWindow.onInitDetailTab = () => mSkillLearnWindow.SelectTab(skillID);
            mSkillWindow.SelectTab(tab);
        }

        /// <summary>
        /// 스킬 등록, 캐릭터 스킬 추가 정보 창 탭을 바꿉니다.
        /// </summary>
        private void onChangeTab(E_Tab tab)
        {
            // Each window gets a visibility flag, so windows that do not belong to the tab are
            // hidden; for example, Passive shows the learn, info and point windows and hides equip
            // and combo.
            mSkillEquipWindow.ShowWindow(tab == E_Tab.Equip);
            mSkillLearnWindow.ShowWindow(tab == E_Tab.Active || tab == E_Tab.Passive, tab);
            mSkillInfoWindow.ShowWindow(tab == E_Tab.Active || tab == E_Tab.Passive);
            mSkillPointWindow.ShowWindow(tab == E_Tab.Active || tab == E_Tab.Passive);

            mComboWindow.ShowWindow(tab == E_Tab.Combo);
        }

        /// <summary>
        /// 스킬 창 UI를 나갑니다.
        /// </summary>
        private void onClickedExit()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnBack01);
            DestroyUI();
        }

        private void onUpdateSkillInfo()
        {
            // Passes the learn window's currently selected skill and upgrade type to the info
            // window.
            mSkillInfoWindow.SetData(mSkillLearnWindow.SelectedSkill, mSkillLearnWindow.SelectedUpgradeType);
        }

        private void onChangedSkillLevel()
        {
            mSkillLearnWindow.UpdateWindow();
            mSkillInfoWindow.UpdateWindow();

            // 스킬 강화한 경우 캐릭터 스탯 갱신(강제)
            CharacterManager.Instance.m_CharacterStatus.ReadStatus(true);
        }

        private void onResetSkill()
        {
            mSkillEquipWindow.ResetSkill();
        }

        private void closeUI()
        {
            DestroyUI();
        }

        #endregion Functions
    }
}
