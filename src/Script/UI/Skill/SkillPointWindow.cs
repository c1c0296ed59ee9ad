/*
 * Shows the player's skill point total with reset and buy buttons. The label and the reset button
 * follow SkillManager's skill point and skill level events, and they are read again each time the
 * window is shown. Both buttons only send requests to SkillManager, so the display changes only
 * through those events or a later showing.
 */
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Common;
using UnityEngine;

namespace Script.UI.Skill
{
    public class SkillPointWindow : Base.WindowObject
    {
        private UILabel labelSkillPoint;
        private UIButtonHelper btnReset;
        private UIButton btnBuy;

        #region InitWindow
        protected override void init() // * 초기화
        {
            labelSkillPoint = GetUIContainer.Get<UILabel>("LabelSkillPoint");
            btnReset = GetUIContainer.Get<UIButtonHelper>("BtnReset");
            btnBuy = GetUIContainer.Get<UIButton>("BtnBuy");

            EventDelegate.Add(btnReset.onClick, onClickReset);
            EventDelegate.Add(btnBuy.onClick, onClickBuy);

            // Without a SkillManager the buttons are still wired, but no events keep the label
            // current.
            if (SkillManager.IsInatance == false)
                return;

            SkillManager.Instance.onUpdateSkillPoint += updateSkillPoint;
            SkillManager.Instance.onChangedSkillLevel += updateBtnReset;
        }

        protected override void destroy()
        {
            if (SkillManager.IsInatance == false)
                return;

            SkillManager.Instance.onUpdateSkillPoint -= updateSkillPoint;
            SkillManager.Instance.onChangedSkillLevel -= updateBtnReset;
        }

        protected override void onLocalize()
        {
            GetUIContainer.Get<UILabel>("LabelHaveSkillPoint").text = LocalUtil.ToText(E_LocalizeKey.A291);
            btnReset.ButtonText = LocalUtil.ToText(E_LocalizeKey.A412);
        }

        protected override void overrideShowWindow(bool show)
        {
            if (show)
            {
                // Reads the current values on show, in addition to the event updates.
                updateSkillPoint(SkillManager.Instance.SkillPoint);
                updateBtnReset();
            }
        }
        #endregion
        private void updateSkillPoint(int skillPoint)
        {
            UICustomUtils.SetText(labelSkillPoint, skillPoint.ToString());
        }

        private void updateBtnReset()
        {
            // Reset is available only while SkillManager reports that a skill has been learned.
            btnReset.isEnabled = SkillManager.Instance.IsSkillLearn;
        }

        private void onClickReset()
        {
            // Without a manager, no request is sent and no sound plays.
            if (SkillManager.Instance == null)
                return;

            SkillManager.Instance.SendSkillInit();
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
        }
        
        private void onClickBuy()
        {
            if (SkillManager.Instance == null)
                return;

            SkillManager.Instance.SendSkillPointBuy();
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
        }
    }
}
