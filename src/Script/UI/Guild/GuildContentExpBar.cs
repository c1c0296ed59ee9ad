/*
 * Drives a guild content experience bar made of a level label, a progress slider with a
 * points-and-percent label, and an upgrade button. Find binds the serialized references by child
 * name, Awake attaches the click handler, and SetData fills the labels and slider with fixed
 * values.
 */
using Script.Data.Enum;
using Script.UI.Common;
using Script.UI.Guild.Data;
using UnityEngine;

namespace Script.UI.Guild
{
    public class GuildContentExpBar : BaseLocalizeLabel
    {
        #region Serializable
        [SerializeField]
        private UILabel         labelLevel;
        [SerializeField]
        private UILabel         labelValue;
        [SerializeField]
        private UISlider        slider;

        [SerializeField]
        private UIButtonHelper  btnUpgrade;

        [SerializeField]
        private E_GuildContent  contentType;
        #endregion

        private void Awake()
        {
            // Registers the handler on the button's click list, so btnUpgrade must already be
            // assigned by the inspector or Find.
            EventDelegate.Add(btnUpgrade.onClick, onClickUpgrade);
        }

        #region Functions
        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void SetData()
        {
            labelLevel.text = string.Format("Lv. {0}", 15);
            slider.value = 0.5f;
            // The percent comes from the slider value set just above: 0.5 * 100 shows "123Point
            // (50%)".
            labelValue.text = string.Format("{0}Point ({1}%)", 123, slider.value * 100);
        }
        #endregion


        protected override void onLocalize()
        {
            btnUpgrade.ButtonText = LocalUtil.ToText(E_LocalizeKey.A269);
        }

        public override void Find()
        {
            labelLevel = this.FindByName<UILabel>("LabelLevel");
            slider = this.FindByName<UISlider>("Slider");
            // The value label is a child of the slider, so the slider must be found first.
            labelValue = slider.transform.FindChild("LabelValue").GetComponent<UILabel>();
            btnUpgrade = this.FindByName<UIButtonHelper>("BtnUpgrade");
        }

        private void onClickUpgrade()
        {
            _playEffect(E_SoundPath.BtnSelect01);
        }
    }
}
