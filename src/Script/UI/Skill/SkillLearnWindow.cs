/*
 * Skill learning screen with one tab per skill of a single type, active or passive, and a detail
 * panel with upgrade slots. ShowWindow(bool, E_Tab) loads the skill list for that type, labels and
 * shows the tabs, and selects the first skill and its first upgrade slot. The SelectedSkill and
 * SelectedUpgradeType setters redraw the details through UpdateWindow only when the value changes.
 * Tab toggles and upgrade slot toggles feed the selection back through onChangeTab and
 * onChangeSkillUpgrade. Other windows hook in through onUpdateSkillInfo, called after each redraw,
 * and onInitDetailTab, run once a frame after opening.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Script.Data.Enum;
using Script.Data.Manager;
using Script.Data.Skill;
using Script.GameSystem.Manager;
using Script.UI.Common;
using Script.UI.Skill.Data;
using UnityEngine;

namespace Script.UI.Skill
{
    public class SkillLearnWindow : Base.WindowObject
    {
        /// <summary>
        /// Tabs map by position to entries in skillList.
        /// </summary>
        [SerializeField]
        private List<UIToggleHelper> ToggleList = new List<UIToggleHelper>();

        private UIPanel tabPanel;
        private UIGrid grid;
        private ActiveSkillInfo activeSkillInfo;
        private PassiveSkillInfo passiveSkillInfo;

        // * 기본 데이터
        private List<Script.Data.Skill.Skill> skillList;
        private Script.Data.Skill.Skill selectedSkill;
        public Script.Data.Skill.Skill SelectedSkill
        {
            get { return selectedSkill; }
            private set
            {
                // Assigning the skill that is already selected does not redraw.
                if (selectedSkill == value)
                    return;

                selectedSkill = value;
                UpdateWindow();
            }
        }

        public int SelectedSkillCode
        {
            get { return SelectedSkill != null ? SelectedSkill.Num : 0; }
        }

        private SkillUpgradeType selectedUpgradeType;
        public SkillUpgradeType SelectedUpgradeType
        {
            get { return selectedUpgradeType; }
            private set
            {
                if (selectedUpgradeType == value)
                    return;

                // Null is ignored, so once an upgrade type is selected it is never cleared.
                if (value == null)
                    return;

                selectedUpgradeType = value;
                UpdateWindow();
            }
        }
        #region InitWindow
        protected override void init()
        {
            tabPanel = GetUIContainer.Get<UIPanel>("tabPanel");
            grid = GetUIContainer.Get<UIGrid>("Grid");
            activeSkillInfo = GetUIContainer.Get<ActiveSkillInfo>("ActiveSkillInfo");
            passiveSkillInfo = GetUIContainer.Get<PassiveSkillInfo>("PassiveSkillInfo");

            // Fixed mapping from slot position to upgrade type: active skills use three slots and
            // passive skills one, so the slot lists need at least that many entries.
            activeSkillInfo.UpgradeSlot[0].UpgradeType = SkillUpgradeType.MP_LEVEL;
            activeSkillInfo.UpgradeSlot[1].UpgradeType = SkillUpgradeType.SCOPE_LEVEL;
            activeSkillInfo.UpgradeSlot[2].UpgradeType = SkillUpgradeType.SKILL_ATK_LEVEL;
            passiveSkillInfo.UpgradeSlot[0].UpgradeType = SkillUpgradeType.PASSIVE_SKILL_LEVEL;

            for (int i = 0; i < ToggleList.Count; i++)
            {
                var index = i;
                // All toggles share one handler, which scans the list for the toggle that is on.
                EventDelegate.Add(ToggleList[index].onChange, onChangeTab);          
            }

            for (int i = 0; i < activeSkillInfo.UpgradeSlot.Count; i++)
            {
                var index = i;
                EventDelegate.Add(activeSkillInfo.UpgradeSlot[index].onChange, onChangeSkillUpgrade);
            }

            for (int i = 0; i < passiveSkillInfo.UpgradeSlot.Count; i++)
            {
                var index = i;
                EventDelegate.Add(passiveSkillInfo.UpgradeSlot[index].onChange, onChangeSkillUpgrade);
            }
        }

        protected override void destroy()
        {
        }

        protected override void onLocalize()
        {
        }

        protected override void overrideShowWindow(bool show)
        {
        }
        #endregion

        public void ShowWindow(bool _show, E_Tab _tab)
        {
            // The base show runs first, then the skill list and tabs are rebuilt on every opening.
            ShowWindow(_show);
            
            if (_show)
            {
                InitWindow(_tab == E_Tab.Active ? E_SkillType.Active : E_SkillType.Passive);
                // The coroutine is started by its name string, so it only runs while the method is
                // named InitDetailTab.
                if (onInitDetailTab != null)
                    StartCoroutine("InitDetailTab");
            }
        }

        public System.Action onUpdateSkillInfo, onInitDetailTab;
        IEnumerator InitDetailTab()
        {
            // Waits one frame so this opening's setup and tab selection are done before the
            // callback runs; clearing it afterwards makes it run once per assignment.
            yield return null;
            onInitDetailTab();
            onInitDetailTab = null;
        }

        private void InitWindow(E_SkillType skillType) // * 원하는 SkillType만
        {
            if (SkillDataManager.Instance == null)
            {
                // Without a data manager the list is empty.
                skillList = new List<Script.Data.Skill.Skill>();
            }
            else
            {
                switch (skillType)
                {
                    case E_SkillType.Active: skillList = SkillDataManager.Instance.ActiveList; break;
                    case E_SkillType.Passive: skillList = SkillDataManager.Instance.PassiveList; break;
                    default: skillList = new List<Script.Data.Skill.Skill>(); break;
                }
            }

            // Resets the tab panel's position and clip offset, so a rebuilt tab list starts from
            // its initial scroll place.
            tabPanel.transform.localPosition = new Vector3(-258f, 142f, 0);
            tabPanel.clipOffset = new Vector2(0f, 0f);

            activeSkillInfo.SetActive(skillType == E_SkillType.Active);
            passiveSkillInfo.SetActive(skillType == E_SkillType.Passive);
            SetTab(skillList);
            TabSort(skillList.Count);
            InitSelected(skill: true, upgrade: true);
        }

        private void InitSelected(bool skill, bool upgrade)
        {
            if(skill)
            {
                // Selects the first skill and turns its tab on; if the toggle's handler runs, it
                // assigns the same skill, which the setter ignores.
                SelectedSkill = skillList[0];
                ToggleList[0].value = true;
            }

            if (upgrade && selectedSkill != null)
            {
                // Selection always restarts at slot 0 and the other slots are cleared, so only one
                // upgrade slot looks selected.
                if (selectedSkill is Active)
                {
                    SelectedUpgradeType = activeSkillInfo.UpgradeSlot[0].UpgradeType;
                    activeSkillInfo.UpgradeSlot[0].IsSelected = true;
                    activeSkillInfo.UpgradeSlot[1].IsSelected = false;
                    activeSkillInfo.UpgradeSlot[2].IsSelected = false;
                }
                else
                {
                    SelectedUpgradeType = passiveSkillInfo.UpgradeSlot[0].UpgradeType;
                    passiveSkillInfo.UpgradeSlot[0].IsSelected = true;
                }
            }
        }

        #region UpdateWindow
        // ==============================================================
        // * UI 갱신
        // ==============================================================
        public void UpdateWindow()
        {
            if (SelectedSkill == null)
                return;

            // A skill with no info from SkillManager gets a default one built from its number.
            var info = SkillManager.Instance.GetSkillInfo(SelectedSkill.Num);

            if (info == null)
            {
                var tempInfo = new DCharSkillLevel(SelectedSkill.Num) as DCharSkillLevel;
                info = tempInfo.ToSkillInfoData();
            }

            if(info is ActiveSkillInfoData)
            {
                var activeInfo = info as ActiveSkillInfoData;
                activeSkillInfo.LabelSkillName.text = SelectedSkill.Name;
                activeSkillInfo.LabelDescription.text = SelectedSkill.Description;
                // Active labels are read per upgrade type: damage from SKILL_ATK_LEVEL, MP from
                // MP_LEVEL and the cool-time label from SCOPE_LEVEL.
                activeSkillInfo.LabelDamage.text = activeInfo.GetOptionValueText(SkillUpgradeType.SKILL_ATK_LEVEL);
                activeSkillInfo.LabelNeedMp.text = activeInfo.GetOptionValueText(SkillUpgradeType.MP_LEVEL);
                activeSkillInfo.LabelCoolTime.text = activeInfo.GetOptionValueText(SkillUpgradeType.SCOPE_LEVEL);
                activeSkillInfo.LabelNeedLevel.text = "Lv. " + selectedSkill.NeedLevel;

                string texturePath = "Public/Texture/SkillIcon/" + SelectedSkill.Icon;
                UICustomUtils.SetTexture(activeSkillInfo.Icon, texturePath);

                // The lock overlay shows while the player's level is below the skill's
                // requirement, e.g. level 9 against NeedLevel 10.
                activeSkillInfo.goLock.SetActive(SaveDataManager.Instance.m_PlayerLevel < selectedSkill.NeedLevel);

                SetUpgradeData(info, activeSkillInfo.UpgradeSlot);
            }
            else
            {
                // Any info that is not active info is treated as passive info.
                var PassiveInfo = info as PassiveSkillInfoData;
                passiveSkillInfo.LabelSkillName.text = SelectedSkill.Name;
                passiveSkillInfo.LabelDescription.text = SelectedSkill.GetOptionDescription(PassiveInfo.skill_level);
                passiveSkillInfo.LabelNeedLevel.text = "Lv. " + selectedSkill.NeedLevel;
                passiveSkillInfo.goLock.SetActive(SaveDataManager.Instance.m_PlayerLevel < selectedSkill.NeedLevel);

                SetUpgradeData(info, passiveSkillInfo.UpgradeSlot);
            }

            // onUpdateSkillInfo is invoked directly, so it must be assigned before any skill is
            // selected.
            onUpdateSkillInfo();
        }

        private void SetUpgradeData(Script.Data.Skill.SkillInfoData skillInfoData, List<SkillUpgradeSlot> upgradeList)
        {
            if (skillInfoData == null)
                return;

            for (int i = 0; i < upgradeList.Count; i++)
            {
                // The slot's upgrade type, set in init, picks the label and current level that
                // slot shows; all slots share the skill's base icon.
                SkillUpgradeType UType = upgradeList[i].UpgradeType;

                string labelText = SelectedSkill.GetUpgradeText(UType);
                string iconName = SelectedSkill.Icon;
                int currentLevel = skillInfoData.GetLevel(UType);

                upgradeList[i].SetData(labelText, iconName, currentLevel);
            }
        }
        #endregion

        #region SelectTab
        public void SelectTab(int _skillId)
        {
            // Turns a skill number into its tab position; turning that toggle on lets onChangeTab
            // select the skill.
            var index = skillList.FindIndex(skill => skill.Num == _skillId);
            ToggleList[index].value = true;
        }
        #endregion

        #region Tab도우미 메소드
        private void SetTab(List<Script.Data.Skill.Skill> _list)
        {
            for (int i = 0; i < ToggleList.Count; i++)
            {
                // Tabs past the end of the list are hidden and keep their old text.
                if (i < _list.Count)
                    ToggleList[i].DefaultText = _list[i].Name;

                ToggleList[i].SetActive(i < _list.Count);
            }
        }

        private void TabSort(int _tabListSize)
        {
            // With five or fewer skills, hidden tabs are left out of the grid layout; with more,
            // inactive tabs still take grid positions.
            grid.hideInactive = _tabListSize <= 5;
            grid.Reposition();
            RefreshWindow();
        }
        #endregion

        // ==============================================================
        // * delegate
        // ==============================================================
        private void onChangeTab()
        {
            for (int i = 0; i < ToggleList.Count; i++)
            {
                if(ToggleList[i].value)
                {
                    // An active toggle past the list end clears the selection, and InitSelected
                    // then skips resetting the upgrade.
                    SelectedSkill = i >= skillList.Count ? null : skillList[i];
                    // Switching skills resets the upgrade selection to the first slot.
                    InitSelected(skill: false, upgrade: true);
                    break;
                }
            }
           
        }

        private void onChangeSkillUpgrade()
        {
            if (selectedSkill == null)
                return;

            Script.Data.Skill.Skill skill = SelectedSkill;
            List<SkillUpgradeSlot> slotList = null;

            if (skill is Active)
            {
                slotList = activeSkillInfo.UpgradeSlot;
            }
            else if (skill is Passive)
            {
                slotList = passiveSkillInfo.UpgradeSlot;
            }

            // The first selected slot wins; the setter redraws only if the upgrade type changed.
            for (int i = 0; i < slotList.Count; i++)
            {
                if (slotList[i].IsSelected)
                {
                    SelectedUpgradeType = slotList[i].UpgradeType;
                    break;
                }                
            }

            // Listeners are notified and the click sound plays even when the upgrade type did not
            // change.
            onUpdateSkillInfo();
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
        }
    }
}
