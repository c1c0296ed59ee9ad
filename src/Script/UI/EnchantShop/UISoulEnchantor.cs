/*
 * Drives one soul-enchant slot: it shows an option's current and maximum value, both scaled by the
 * option type's percentage, plus a status text and a cost button. The button's caption, cost and
 * enabled state follow the bound data and the player's soul or gold balance. Reset clears the slot
 * and decides whether the button means "change option" or "spend souls"; a SetData overload then
 * fills it, and SetSoulCount or SetNeedGold can later re-check the button against a balance. A
 * click raises onClickedOption with the option's description, or onClickedSoul with the soul cost.
 * In the soul case, isClicked and savedValue let the next four-argument SetData animate the gained
 * amount. onLocalize derives the caption from isOptionChange, mMaxValue and mValue, so it runs
 * after those change.
 */
namespace Script.UI.EnchantShop
{
    using global::Script.Data.DNData;
    using System;
    using UnityEngine;

    public class UISoulEnchantor : BaseLocalizeLabel
    {
        private UnityEngine.GameObject go;
        [UnityEngine.SerializeField]
        private global::UILabel labelEnchantStatus;
        [UnityEngine.SerializeField]
        private global::UILabel labelValue;
        [UnityEngine.SerializeField]
        private global::UILabel labelMax;
        [UnityEngine.SerializeField]
        private global::Script.UI.Common.UILabelChangeAnimation labelChangeValue;
        [UnityEngine.SerializeField]
        private global::Script.UI.Common.UICostButtonHelper btnEnchant;
        /// <summary>
        /// Starts at -1 so that the first assignment of any real value, including the 0 from Reset,
        /// differs and reaches the label update in the mMaxValue setter.
        /// </summary>
        private Int16 maxValue = -1;
        /// <summary>
        /// Value bound by the previous four-argument SetData; the next soul-click result is shown
        /// as the difference from it.
        /// </summary>
        private Int32 savedValue;
        private Int16 value = -1;
        /// <summary>
        /// Soul cost copied from grantData.soul_count by the four-argument SetData when the value
        /// is below max; SetSoulCount compares against it and onClickedSoul receives it.
        /// </summary>
        private Int16 needSoul;
        private DNItemOptionGrantData grantData;
        /// <summary>
        /// Set by a soul click and consumed, then cleared, by the next four-argument SetData, so
        /// the change animation only plays for a result the player caused.
        /// </summary>
        private Boolean isClicked;
        private Boolean isOptionChange;

        /// <summary>
        /// Caches gameObject on first use, so the active checks in SetSoulCount and SetNeedGold
        /// avoid repeated property access.
        /// </summary>
        private UnityEngine.GameObject myGameObject
        {
            get
            {
                if (go == null)
                    go = gameObject;
                return go;
            }
        }

        /// <summary>
        /// Assigning an equal value is a no-op, so the label is only rewritten when the number
        /// changes; e.g. 50 with a percentage of 0.1 shows "Max 5". grantData must be set first for
        /// the percentage to apply, which both SetData overloads do.
        /// </summary>
        private Int16 mMaxValue
        {
            get
            {
                return maxValue;
            }
            set
            {
                if (maxValue == value)
                    return;
                Single percent = grantData != null ? grantData.GetItemOptionType.getPercentage() : 1f;
                maxValue = value;
                labelMax.text = "Max " + Math.Round(maxValue*percent, 2);
            }
        }

        /// <summary>
        /// Same pattern as mMaxValue: e.g. a raw value of 12 with percentage 0.5 shows "6", and
        /// without grantData the raw value is shown.
        /// </summary>
        public Int16 mValue
        {
            get
            {
                return value;
            }
            private set
            {
                if (this.value == value)
                    return;
                Single percent = grantData != null ? grantData.GetItemOptionType.getPercentage() : 1f;
                this.value = value;
                labelValue.text = Math.Round(value*percent, 2).ToString();
            }
        }

        public Action<Int16> onClickedSoul { get; set; }

        public Action<String> onClickedOption { get; set; }

        public Boolean IsBtnEnable
        {
            set
            {
                btnEnchant.isEnabled = value;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            EventDelegate.Add(btnEnchant.onClick, onClickedBtn);
        }
        
        /// <summary>
        /// Setting both values to 0 makes onLocalize pick the A598/A283 empty-slot state unless
        /// isOptionChange is set, which takes priority for the caption.
        /// </summary>
        public void Reset(Boolean isOptionChange)
        {
            this.isOptionChange = isOptionChange;
            setActive(true);
            IsBtnEnable = false;
            labelEnchantStatus.text = LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A598);
            mValue = 0;
            mMaxValue = 0;
            grantData = null;
            btnEnchant.HideCost();
            labelChangeValue.Init();
            onLocalize();
        }

        public void SetData(DNItemOptionGrantData grantData, Int16 value, Boolean isShowChangeValue, String iconName)
        {
            this.grantData = grantData;
            // A null grantData hides the whole slot and leaves the other fields as they were.
            setActive(grantData != null);

            if (grantData == null)
                return;

            mValue = value;
            mMaxValue = grantData.soul_value;

            labelEnchantStatus.text = grantData.GetSimpleDesc(false);

            // Only after a soul click: e.g. savedValue 10 and a new value 13 at percentage 0.5
            // animate +1.5.
            if (isClicked)
            {
                if (isShowChangeValue)
                    labelChangeValue.SetValue((value - savedValue)*grantData.GetItemOptionType.getPercentage());
            }
            isClicked = false;
            savedValue = value;

            // At max the cost is hidden and the caption becomes "MAX" through onLocalize; below
            // max the cost and icon come from the data.
            if (mValue == mMaxValue)
            {
                btnEnchant.HideCost();
            }
            else
            {
                needSoul = grantData.soul_count;
                btnEnchant.Cost = needSoul;

                btnEnchant.IconImage = iconName;
            }
                

            onLocalize();
            // Enabled whenever below max, even before the balance is known; SetSoulCount can
            // disable it afterwards.
            IsBtnEnable = mValue < mMaxValue;
        }

        /// <summary>
        /// Ignored while the slot is hidden or already at max; e.g. 5 souls against needSoul 8
        /// disables the button.
        /// </summary>
        public void SetSoulCount(Int32 SoulCount)
        {
            if (!myGameObject.activeSelf)
                return;

            if (mValue == mMaxValue)
                return;

            IsBtnEnable = SoulCount >= needSoul;
        }

        /// <summary>
        /// Unlike the other overload, this one always hides the cost and does not touch the
        /// button's enabled state, isClicked, savedValue or needSoul.
        /// </summary>
        public void SetData(DNItemOptionGrantData grantData, Int16 value, String iconName)
        {
            this.grantData = grantData;
            setActive(grantData != null);

            if (grantData == null)
                return;

            mValue = value;
            mMaxValue = grantData.soul_value;

            labelEnchantStatus.text = grantData.GetSimpleDesc(false);

            btnEnchant.HideCost();
            btnEnchant.IconImage = iconName;

            onLocalize();
        }

        /// <summary>
        /// A positive cost shows it and enables the button only when gold covers it, e.g. 300 gold
        /// for a cost of 500 disables it; zero or less hides the cost, restores the caption and
        /// disables the button.
        /// </summary>
        public void SetNeedGold(Int32 needGold, Int32 gold)
        {
            if (!myGameObject.activeSelf)
                return;

            if (needGold > 0)
            {
                btnEnchant.ButtonText = null;
                btnEnchant.Cost = needGold;
                IsBtnEnable = gold >= needGold;
            }
            else
            {
                btnEnchant.HideCost();
                onLocalize();
                IsBtnEnable = false;
            }
        }

        /// <summary>
        /// Which callback fires is fixed by the isOptionChange flag given to the last Reset.
        /// </summary>
        private void onClickedBtn()
        {
            SoundManager.Instance.PlayEffect(Script.Data.Enum.E_SoundPath.BtnSelect01);
            if (isOptionChange)
            {
                onClickedOption.Execute(grantData.GetSimpleDesc(true));
            }
            else
            {
                isClicked = true;
                onClickedSoul.Execute(needSoul);
            }
        }

        private void setActive(Boolean isEnable)
        {
            CustomUtils.SetActive(myGameObject, isEnable);
        }

        /// <summary>
        /// The checks run in priority order: option-change mode first, then an empty slot (max 0),
        /// then a full slot, otherwise no extra button text.
        /// </summary>
        protected override void onLocalize()
        {
            if (isOptionChange)
            {
                btnEnchant.LocalKey = Script.Data.Enum.E_LocalizeKey.A641;
            }
            else if (mMaxValue == 0)
            {
                btnEnchant.LocalKey = Script.Data.Enum.E_LocalizeKey.A283;
            }
            else if (mValue == mMaxValue)
            {
                btnEnchant.ButtonText = "MAX";
            }
            else
            {
                btnEnchant.ButtonText = null;
            }
        }

        public override void Find()
        {
            FindComponentUtil.FindField<global::UILabel>(this);
            FindComponentUtil.FindField<global::Script.UI.Common.UILabelChangeAnimation>(this);
            FindComponentUtil.FindField<global::Script.UI.Common.UICostButtonHelper>(this);
        }
    }
}
