/*
 * Extends the benefit list with a level-title label and a needed-experience label, set through
 * write-only properties; Find binds the base list first, then these labels.
 */
using Script.UI.Common;
using UnityEngine;

namespace Script.UI.VIP.Sub
{
    public class CompareBenefitsInfo : BenefitsLabelList
    {
        [SerializeField]
        private UILabel labelVIPLevel;
        [SerializeField]
        private UILabel labelNeedExp;

        public string TextLabelVIPLevel { set { UICustomUtils.SetText(this.labelVIPLevel, value); } }
        public string TextLabelNeedExp { set { UICustomUtils.SetText(this.labelNeedExp, value); } }

        public override void Find()
        {
            base.Find();

            FindComponentUtil.FindField<UILabel>(this);
        }
    }
}
