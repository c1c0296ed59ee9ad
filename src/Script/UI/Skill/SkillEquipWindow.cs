/*
 * Lets the player arrange active skills into four equip slots. A working copy of the equipped
 * skill codes, equipList, is changed by SetEquip and ResetSkill. updateWindow draws it into the
 * slots and into a scrolling list of every active skill. The copy is sent to SkillManager only
 * when onClickSave runs, either from the save button or when the window is destroyed.
 * SkillManager's equip-change event makes each visible list entry recheck its equip state.
 */
using System.Collections.Generic;
using Script.Data.Enum;
using Script.Data.Manager;
using Script.Data.Skill;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.Skill.Data;
using UnityEngine;

namespace Script.UI.Skill
{
    public class SkillEquipWindow : WindowObject
    {
        private UIButtonHelper btnSave;
        private UIWrapContentTwoHelper<SimpleSkillInfo, ActiveSkillInfoData> wrapContent;
        private List<EquipSkillSlot> SlotList = new List<EquipSkillSlot>();
        private List<int> equipList;
        /// <summary>
        /// Returns the working list itself, so callers see edits that have not been saved yet.
        /// </summary>
        public List<int> EquiplList { get { return equipList; } }
        protected override void init()
        {
            SlotList.Add(GetUIContainer.Get<EquipSkillSlot>("SkillSlot01"));
            SlotList.Add(GetUIContainer.Get<EquipSkillSlot>("SkillSlot02"));
            SlotList.Add(GetUIContainer.Get<EquipSkillSlot>("SkillSlot03"));
            SlotList.Add(GetUIContainer.Get<EquipSkillSlot>("SkillSlot04"));
            btnSave = GetUIContainer.Get<UIButtonHelper>("BtnSave");
            btnSave.isEnabled = false;

            wrapContent = UIWrapContentTwoHelper<SimpleSkillInfo, ActiveSkillInfoData>.NewInstance(GetUIContainer.Get<UIWrapContentAdvancedTwo>("WrapContent"));
            var content = GetUIContainer.Get<UIWrapContentAdvancedTwo>("WrapContent").transform;
            for (int i = 0; i < content.childCount; i++)
            {
                var tempInfo = content.GetChild(i).GetComponent<SimpleSkillInfo>();
                // tempInfo is declared inside the loop, so each closure keeps its own list entry;
                // its learn button opens the Active tab on the skill that entry holds when
                // clicked.
                EventDelegate.Add(tempInfo.BtnLearn.onClick, () =>
                {
                    SkillUIManager.Instance.SelectTab(Script.UI.Skill.E_Tab.Active, tempInfo.SkillInfoData.SkillID);
                    SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
                });
            }

            EventDelegate.Add(btnSave.onClick, onClickSave);

            // Slot indices match positions in equipList, which SetEquip receives as fromSlotIndex
            // and toSlotIndex.
            for (int i = 0; i < SlotList.Count; i++)
                SlotList[i].SlotIndex = i;

            // Copying keeps edits local until they are saved; without a manager the list starts as
            // four empty slots, each coded 0.
            if (SkillManager.IsInatance)
                equipList = new List<int>(SkillManager.Instance.EquipSkillList);
            else
            {
                equipList = new List<int>();
                for (int i = 0; i < 4; i++)
                    equipList.Add(0);
            }

            SkillManager.Instance.onChangedSkillEquipInfo += EquipCheck;

            updateWindow();

        }

        protected override void destroy()
        {
            onClickSave();
            // Saving happens before unsubscribing, so pending edits are sent even if the save
            // button was never pressed.
            SkillManager.Instance.onChangedSkillEquipInfo -= EquipCheck;
        }

        protected override void overrideShowWindow(bool show)
        {
            if (show)
            {
                updateWindow();
                EquipCheck();
            }
        }

        protected override void onLocalize()
        {
            GetUIContainer.Get<UILabel>("LabelUIName").text = LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A419);
            GetUIContainer.Get<UILabel>("LabelEquipSkill").text = LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A421);
            GetUIContainer.Get<UILabel>("LabelDescription1").text = LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A420);
            GetUIContainer.Get<UILabel>("LabelDescription2").text = LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A422);
            btnSave.ButtonText = LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A423);
        }

        private void updateWindow()
        {
            for (int i = 0; i < SlotList.Count; i++)
            {
                // Slot i shows equipList[i], so the list needs at least as many entries as there
                // are slots.
                SlotList[i].SetData(equipList[i]);

            }

            var activeList = SkillDataManager.Instance.ActiveList;
            var ActiveInfoList = new List<ActiveSkillInfoData>();
            foreach (var skill in activeList)
            {
                // Skills the player has no info for get a default info built from the skill
                // number, so every active skill still appears in the list.
                var UserSkillInfo = SkillManager.Instance.GetSkillInfo(skill.Num) as ActiveSkillInfoData;
                if (UserSkillInfo == null)
                {
                    var temp = new DCharSkillLevel(skill.Num) as DCharSkillLevel;
                    UserSkillInfo = temp.ToSkillInfoData() as ActiveSkillInfoData;
                }
                ActiveInfoList.Add( UserSkillInfo );
            }

            wrapContent.SetData(ActiveInfoList);
            RefreshWindow();
        }

        public void SetEquip(int selectedSkillCode, int fromSlotIndex, int toSlotIndex, SkillDragAndDrop.E_SkillSlotType dragSlotType)
        {
            // A drag from the list brings nothing to swap back; a drag from an equipped slot
            // remembers the target slot's current skill so it can move into the source slot.
            int tempSkillCode = 0;
            switch (dragSlotType)
            {
                case SkillDragAndDrop.E_SkillSlotType.List:
                    tempSkillCode = 0;
                    break;
                case SkillDragAndDrop.E_SkillSlotType.Equiped:
                    tempSkillCode = equipList[toSlotIndex];
                    break;
            }

            equipList[toSlotIndex] = selectedSkillCode;

            // Example: slots [5,7,0,0] and skill 5 dragged from slot 0 onto slot 1 (Equiped). temp
            // is 7, so the list becomes [5,5,0,0]. At i=0 the old 5 is cleared, and because that
            // slot is the source it then takes 7, giving [7,5,0,0]. A code of 0 empties the target
            // and leaves the other slots alone.
            if (selectedSkillCode != 0)
            {
                for (int i = 0; i < equipList.Count; i++)
                {
                    if (i == toSlotIndex) continue;

                    // Clears the copy the dragged skill leaves in its old slot.
                    if (equipList[i] == selectedSkillCode)
                        equipList[i] = 0;

                    if (i == fromSlotIndex && fromSlotIndex != toSlotIndex)
                    {
                        equipList[i] = tempSkillCode;
                        break;
                    }
                }
            }

            // Enabling save marks the working list as changed; onClickSave disables it again.
            btnSave.isEnabled = true;

            updateWindow();
        }

        public void ResetSkill()
        {
            // Leaves the save button as it is; the cleared list is still sent on save or when the
            // window is destroyed.
            for (int i = 0; i < equipList.Count; i++)
                equipList[i] = 0;

            updateWindow();
        }

        private void onClickSave()
        {
            SkillManager.Instance.SendSkillSlotChange(EquiplList);
            btnSave.isEnabled = false;

            updateWindow();
        }

        /// <summary>
        /// GetComponentsInChildren without includeInactive returns only active rows, so only those
        /// recheck their equip state.
        /// </summary>
        private void EquipCheck()
        {
            foreach (var itemSlot in GetUIContainer.Get<UIWrapContentAdvancedTwo>("WrapContent").GetComponentsInChildren<SimpleSkillInfo>())
            {
                itemSlot.EquipCheck();
            }
        }

    }
}
