/*
 * League PvP HUD. LeagueCharacterStatus panels each bind to one fighter's FriendData, show job,
 * level and name, and tween their HP and MP sliders from that fighter's PlayerHealth events.
 * LeagueBattleWindow holds the left and right panels and the remaining-time label. Its settings
 * button opens the pause window owned by BattleUIManager.
 */
using Script.UI.Base;
using UnityEngine;

namespace Script.UI.Battle
{
    public class LeagueCharacterStatus : BaseLocalizeLabel
    {
        [SerializeField]
        Control.ControlUIPlayerStatus characterStatus;
        [SerializeField]
        UISlider hpSlider;
        [SerializeField]
        UISlider mpSlider;
        [SerializeField]
        UILabel labelPoint;

        /// <summary>
        /// Kept so OnDestroy can unsubscribe from the same PlayerHealth that SetCharacter
        /// subscribed to.
        /// </summary>
        PlayerHealth playerHealth;

        protected override void onLocalize()
        {
        }
        protected override void OnDestroy()
        {
            // Unity's object truth test fails for both null and destroyed components, so
            // unsubscribing is skipped in either case.
            if (playerHealth)
            {
                playerHealth.onChangedHP -= onChangeHP;
                playerHealth.onChangedMP -= onChangeMP;
            }
            base.OnDestroy();
        }
        public override void Find()
        {
            FindComponentUtil.FindField<Control.ControlUIPlayerStatus>(this);
            FindComponentUtil.FindField<UISlider>(this);
            FindComponentUtil.FindField<UILabel>(this);
        }
        public void SetCharacter(FriendData fd)
        {
            // Both sliders start full on bind instead of reading the fighter's current values.
            hpSlider.value = 1f;
            mpSlider.value = 1f;

            playerHealth = fd.GetComponent<PlayerHealth>();
            playerHealth.onChangedHP += onChangeHP;
            // These handlers are removed only in OnDestroy.
            playerHealth.onChangedMP += onChangeMP;

            characterStatus.UpdateWindow(fd.CharacterLevel, fd.CharacterJob, fd.CharacterGender);
            labelPoint.text = fd.CharacterName;
        }
        private void onChangeHP(int cur, int max)
        {
            // Tweens over 0.3 seconds to the HP fraction; 40 of 200 moves the slider to 0.2.
            TweenSlider.Begin(hpSlider, 0.3f, (float)cur / (float)max);
        }
        private void onChangeMP(int cur, int max)
        {
            TweenSlider.Begin(mpSlider, 0.3f, (float)cur / (float)max);
        }
    }

    public class LeagueBattleWindow : WindowObject
    {
        LeagueCharacterStatus leftCharacterInfo;
        LeagueCharacterStatus rightCharacterInfo;
        UILabel remainTime;

        protected override void init()
        {
            leftCharacterInfo = GetUIContainer.Get<LeagueCharacterStatus>("LeftCharacterInfo");
            rightCharacterInfo = GetUIContainer.Get<LeagueCharacterStatus>("RightCharacterInfo");
            remainTime = GetUIContainer.Get<UILabel>("RemainTime");
            EventDelegate.Add(GetUIContainer.Get<UIButton>("BtnSetting").onClick, OnClickedBtnSetting);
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

        public void SetRemainTime(int time)
        {
            // Shows the raw integer with no formatting.
            remainTime.text = time.ToString();
        }

        public void SetCharacter(FriendData leftFD, FriendData rightFD)
        {
            leftCharacterInfo.SetCharacter(leftFD);
            rightCharacterInfo.SetCharacter(rightFD);
        }

        public void OnClickedBtnSetting()
        {
            // Requires the BattleUIManager singleton to exist during league battles, since the
            // pause window belongs to it.
            UIManagerSingleton<BattleUIManager>.Instance.GetWindow<BattlePauseWindow>().ShowWindow(true);
        }
    }
}
