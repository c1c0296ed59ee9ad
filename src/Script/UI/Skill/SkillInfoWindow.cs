/*
 * Shows one upgrade of one skill: its icon, level, current and next effect, and a learn button.
 * SetData stores the skill and upgrade type and calls UpdateWindow. UpdateWindow also runs
 * whenever SkillManager reports a new skill point total. The learn button sends a level-up request
 * for the stored pair to SkillManager.
 */
using Script.Data.Enum;
using Script.Data.Manager;
using Script.Data.Skill;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;
using UnityEngine;

namespace Script.UI.Skill
{
    public class SkillInfoWindow : WindowObject
    {
        Script.Data.Skill.Skill selectedSkill { get; set; }
        SkillUpgradeType selectedUpgradeType { get; set; }

        /// <summary>
        /// Reads zero when there is no SkillManager, which keeps the learn button disabled for any
        /// upgrade that costs points.
        /// </summary>
        private int skillPoint
        {
            get { return SkillManager.Instance != null ? SkillManager.Instance.SkillPoint : 0; }
        }

        private int PlayerLevel
        {
            get{ return SaveDataManager.Instance.m_PlayerLevel; }
        }

        private UIButtonHelper BtnLearn;
        private UILabel LabelUpgradeName;
        private UILabel LabelLevel;
        private UILabel LabelEffect;
        private UILabel LabelNextEffect;
        private UITexture Icon;

        #region InitWindow
        protected override void init() // * 초기화
        {
            BtnLearn = GetUIContainer.Get<UIButtonHelper>("BtnLearn");
            LabelUpgradeName = GetUIContainer.Get<UILabel>("LabelUpgradeName");
            LabelLevel = GetUIContainer.Get<UILabel>("LabelLevel");
            LabelEffect = GetUIContainer.Get<UILabel>("LabelEffect");
            LabelNextEffect = GetUIContainer.Get<UILabel>("LabelNextEffect");
            Icon = GetUIContainer.Get<UITexture>("Icon");

            EventDelegate.Add(BtnLearn.onClick, onClickLearn);

            // Without a SkillManager the window still works, but it does not redraw when skill
            // points change.
            if (SkillManager.IsInatance == false)
                return;

            SkillManager.Instance.onUpdateSkillPoint += onUpdateSkillPoint;
        }

        protected override void onLocalize()
        {
            BtnLearn.LocalKey = E_LocalizeKey.A269;
        }

        protected override void destroy()
        {
            if (SkillManager.IsInatance == false)
                return;

            SkillManager.Instance.onUpdateSkillPoint -= onUpdateSkillPoint;
        }

        protected override void overrideShowWindow(bool show)
        {
        }
        #endregion

        private void onUpdateSkillPoint(int sp)
        {
            UpdateWindow();
        }

        public void SetData(Script.Data.Skill.Skill _skill, SkillUpgradeType _slotType)
        {
            selectedSkill = _skill;
            selectedUpgradeType = _slotType;
            UpdateWindow();
        }

        public void UpdateWindow()
        {
            // Nothing is shown until SetData has supplied both values.
            if (selectedSkill == null || selectedUpgradeType == null)
                return;

            string LevelText = null;
            // Keys 1 to 3 pick an icon variant by suffix, e.g. icon "fire" with key 2 loads
            // "Public/Texture/SkillIcon/fire_mp". Key 4 uses the base name, and any other key
            // leaves LevelText null, which also concatenates as nothing.
            switch (selectedUpgradeType.Key)
            {
                case 1: LevelText = "_range"; break;
                case 2: LevelText = "_mp"; break;
                case 3: LevelText = "_power"; break;
                case 4: LevelText = string.Empty; break;
            }

            var texturePath = "Public/Texture/SkillIcon/" + selectedSkill.Icon + LevelText;
            UICustomUtils.SetTexture(Icon, texturePath);

            // If the variant texture did not load, the base icon is loaded instead.
            if(Icon.mainTexture == null)
            {
                texturePath = "Public/Texture/SkillIcon/" + selectedSkill.Icon;
                UICustomUtils.SetTexture(Icon, texturePath);
            }

            LabelUpgradeName.text = !(selectedSkill is Active) ? selectedSkill.Name : selectedSkill.GetUpgradeText(selectedUpgradeType);

            var info = SkillManager.Instance.GetSkillInfo(selectedSkill.Num);

            if (info == null)
            {
                // A skill the player has not learned has no info, so a default one is built from
                // the skill number.
                var tempInfo = new DCharSkillLevel(selectedSkill.Num) as DCharSkillLevel;
                info = tempInfo.ToSkillInfoData();
            }

            var LV = info.GetLevel(selectedUpgradeType);
            var maxLV = selectedUpgradeType != null ? selectedUpgradeType.max : (byte)0;

            // An upgrade is possible only while its level is below the type's max. At max, passive
            // skills show the A327 text in place of the next effect.
            var UpgradeChk = LV < maxLV;

            if ( info is Script.Data.Skill.ActiveSkillInfoData )
            {       
                var activeInfo = info as ActiveSkillInfoData;
                LabelEffect.text = LocalUtil.ToText(E_LocalizeKey.A413) + "\n" + activeInfo.GetUpgradeValueText(selectedUpgradeType, false);
                LabelNextEffect.text = LocalUtil.ToText(E_LocalizeKey.A270) + "\n[00ff00]" + activeInfo.GetUpgradeValueText(selectedUpgradeType, true);
            }
            else
            {
                LabelEffect.text = LocalUtil.ToText(E_LocalizeKey.A413) + "\n" + selectedSkill.GetOptionText(info.skill_level, false);
                LabelNextEffect.text = LocalUtil.ToText(E_LocalizeKey.A270) + "\n[00ff00]" + (!UpgradeChk ? LocalUtil.ToText(E_LocalizeKey.A327) : selectedSkill.GetOptionText(info.skill_level, UpgradeChk)) + "[-]";
            }
            LabelLevel.text = LocalUtil.ToText(E_LocalizeKey.A326, LV);

            var needSP = selectedUpgradeType != null ? selectedUpgradeType.sp : (byte)0;

            // Example: level 2 of max 5, cost 1 sp, 0 points held: the upgrade is possible but 1
            // <= 0 fails, so the button is disabled. The player's level must also reach the
            // skill's NeedLevel.
            BtnLearn.isEnabled = UpgradeChk && needSP <= skillPoint && !(PlayerLevel < selectedSkill.NeedLevel);
        }

        private void onClickLearn()
        {
            // Only null checks run here; the cost and level limits are applied through the button
            // state that UpdateWindow sets.
            if (SkillManager.Instance == null)
                return;

            if (selectedSkill == null)
                return;

            if (selectedUpgradeType == null)
                return;

            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
            SkillManager.Instance.SendSkillLevelUp(selectedSkill.Num, selectedUpgradeType);
        }
    }
}
