/*
 * Renders one achievement row from a user achievement record and its definition. SetData stores
 * the record, hides the row when it is null, and otherwise fills the title, description, category
 * icon, progress slider and text, reward item, claim button and completion marker. The claim
 * button plays a click sound and asks the achievement manager to request the reward for the stored
 * record's id. AchievementWindow drives these rows through a wrap-content helper typed on this
 * bar. Awake must have run before SetData, because SetActive and the state colouring use the
 * cached game object and background.
 */
namespace Script.UI.Achievement
{
    using Script.Data.Achieve;
    using Script.Data.Enum;
    using Script.GameSystem.Manager;
    using Script.UI.Common;
    using UnityEngine;
    public class AchievementBar : BaseLocalizeLabel, IWrapContent<DUserAchieve>
    {
        [SerializeField]
        private UISprite Icon;
        [SerializeField]
        private UISprite background;
        [SerializeField]
        private UISprite spriteComplete;
        [SerializeField]
        private UILabel labelTitle;
        [SerializeField]
        private UILabel labelDescription;
        [SerializeField]
        private UILabel labelSliderValue;
        [SerializeField]
        private UIButtonHelper btnReceive;
        [SerializeField]
        private UIItem uiItem;
        [SerializeField]
        private UISlider slider;
        private GameObject myGameObject;
        private DUserAchieve data;

        protected override void Awake()
        {
            base.Awake();
            // Cached once so SetActive does not look up the game object on every SetData call.
            this.myGameObject = base.gameObject;
            // Replaces any serialized background with the UISprite on this same object; the state
            // colouring in SetData tints that sprite.
            this.background = base.GetComponent<UISprite>();
            // The click handler is added here, so btnReceive must already be assigned, either
            // serialized or filled by Find, before Awake runs.
            EventDelegate.Add(this.btnReceive.onClick, new EventDelegate.Callback(this.onClickedBtnReceive));
        }

        public override void Find()
        {
            // Fills the serialized fields by looking them up by name. The completion marker is
            // found at the path "Icon/Exclamation", under the Icon object. The slider and the
            // background are not looked up here.
            FindComponentUtil.FindField<UILabel>(this);
            this.Icon = this.FindByName<UISprite>("Icon");
            this.spriteComplete = this.FindByName<UISprite>("Icon/Exclamation");
            this.btnReceive = this.FindByName<UIButtonHelper>("BtnReceive");
            this.uiItem = this.FindByName<UIItem>("Item");
        }

        protected override void onLocalize()
        {
        }

        private void onClickedBtnReceive()
        {
            // Clicking does nothing if the achievement manager does not exist or no record is
            // bound. A row cleared with SetData(null) also keeps a null record, so a late click on
            // it is ignored.
            if (NonCreateSingleton<AchievementManager>.Instance == null)
            {
                return;
            }

            if (this.data == null)
            {
                return;
            }

            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
            NonCreateSingleton<AchievementManager>.Instance.SendAchieveReward(this.data.Achieve_id);
        }

        public void SetActive(bool isActive)
        {
            this.myGameObject.SetActive(isActive);
        }

        public void SetData(DUserAchieve data)
        {
            this.data = data;
            // The record is stored before the null check, so a cleared row also clears the record
            // that the click handler reads.
            this.SetActive(data != null);
            if (data == null)
            {
                return;
            }

            AchievementData achievement = data.mAchieveData;
            this.labelTitle.text = achievement.Name;
            // Daily and weekly entries use the quest icons and lifetime achievements use the
            // achieve icons. The clear icon is used for any state other than Progressing. A
            // category outside these cases keeps the sprite name the row already had.
            switch (achievement.achieve_category)
            {
                case E_AchievementCategory.Daily:
                case E_AchievementCategory.Weeks:
                    this.Icon.spriteName = data.AchieveState == E_CompleteType.Progressing ? "Icon QuestProgress" : "Icon QuestClear";
                    break;
                case E_AchievementCategory.Achievement:
                    this.Icon.spriteName = data.AchieveState == E_CompleteType.Progressing ? "Icon AchieveProgress" : "Icon AchieveClear";
                    break;
            }
            
            this.labelDescription.text = achievement.Contents;
            // Achievement types in neither group below keep these defaults: an empty slider and
            // empty progress text.
            var value = 0f;
            var display = string.Empty;
            var max = 0f;
            switch (achievement.achieve_type)
            {
                case E_AchievementType.None:
                case E_AchievementType.MONSTER_COUNT:
                case E_AchievementType.STAGE_CLEAR_COUNT:
                case E_AchievementType.LEAGUE_WIN:
                case E_AchievementType.GUILD_JOIN:
                case E_AchievementType.TRIALTOWER_TRY:
                case E_AchievementType.PVP_WIN:
                case E_AchievementType.ITEM_UPGRADE:
                case E_AchievementType.ITEM_SOUL:
                case E_AchievementType.ITEM_DISMANTLE:
                case E_AchievementType.STAGE_CLEAR_MODE:
                case E_AchievementType.RAID_CLEAR:
                case E_AchievementType.FRIEND_BUDDY:
                case E_AchievementType.ITEM_GET:
                case E_AchievementType.LEAGUE_TRY:
                    // Count-based types compare progress with achieve_comp1. For example, progress
                    // 3 with comp1 10 gives slider 0.3 and text "3/10". A comp1 of 0 gives slider
                    // 0 instead of dividing by zero.
                    max = achievement.achieve_comp1;
                    value = max == 0f ? 0f : (float)data.Progress / max;
                    display = data.Progress + "/" + max;
                    break;

                case E_AchievementType.CHAR_LEVEL:
                case E_AchievementType.STAGE_CLEAR:
                case E_AchievementType.ITEM_UPGRADE_GRADE:
                    // Reach-once types use a fixed target of 1, so progress 0 shows an empty
                    // slider with "0/1" and progress 1 shows a full slider with "1/1".
                    max = 1;
                    value = max == 0f ? 0f : (float)data.Progress / max;
                    display = data.Progress + "/" + max;
                    break;
            }

            this.slider.value = value;
            this.labelSliderValue.text = display;
            // The reward can be claimed only while the record waits for it. Progressing and
            // ReceivedReward rows keep the button disabled.
            this.btnReceive.isEnabled = data.AchieveState == E_CompleteType.StandByReward;
            switch (data.AchieveState)
            {
                case E_CompleteType.Progressing:
                case E_CompleteType.StandByReward:
                    this.btnReceive.ButtonText = LocalUtil.ToText(E_LocalizeKey.A523);
                    // Unclaimed rows keep full white, and claimed rows below are dimmed to 70
                    // percent grey so that they stand out from the others.
                    this.background.color = new Color(1, 1, 1);
                    break;
                case E_CompleteType.ReceivedReward:
                    this.btnReceive.ButtonText = LocalUtil.ToText(E_LocalizeKey.A552);
                    this.background.color = new Color(0.7f, 0.7f, 0.7f);
                    break;
            }

            // The gift type is narrowed to a byte and the item count to a short to fit the
            // DGiftObject constructor.
            this.uiItem.SetData(new DGiftObject(false, (byte)achievement.gift_type, achievement.gift, achievement.gift_option, (short)achievement.item_count));
            // The exclamation marker shows only for a reward that is ready to claim, matching the
            // enabled state of the button.
            this.spriteComplete.gameObject.SetActive(data.AchieveState == E_CompleteType.StandByReward);
        }
    }
}
