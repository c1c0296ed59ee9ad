/*
 * Explains a stage's star rating. The title and the dia bonus text are set on localization, and
 * ShowWindow(int, int) fills in the time limits for three and two stars before opening the window.
 */
namespace Script.UI.StageResult
{
    using Data;
    using Data.Enum;
    using UI.Base;
    using UI.Common;

    public class StageHelpWindow : WindowObject
    {
        /// <summary>
        /// 설명
        /// </summary>
        UILabel labelUIName;
        UILabel labelDescription1;
        UILabel labelDescription2;
        UILabel labelDescription3;
        UILabel labelBonus;

        protected override void init()
        {
            labelUIName = GetUIContainer.Get<UILabel>(E_UILabel_ID.labelUIName.ToString());
            labelDescription1 = GetUIContainer.Get<UILabel>(E_UILabel_ID.labelDescription1.ToString());
            labelDescription2 = GetUIContainer.Get<UILabel>(E_UILabel_ID.labelDescription2.ToString());
            labelDescription3 = GetUIContainer.Get<UILabel>(E_UILabel_ID.labelDescription3.ToString());
            labelBonus = GetUIContainer.Get<UILabel>(E_UILabel_ID.labelBonus.ToString());
        }

        protected override void destroy()
        {
        }

        protected override void overrideShowWindow(bool show)
        {
        }

        protected override void onLocalize()
        {
            labelUIName.text = LocalUtil.ToText(E_LocalizeKey.A1078);
            // The bonus amount is read from the QUEST_STAR_DIA basis value each time the text is
            // localized.
            labelBonus.text = LocalUtil.ToText(E_LocalizeKey.A1082, BasisType.QUEST_STAR_DIA.GetInt());
        }

        public void ShowWindow(int limitTimeStar2, int limitTimeStar3)
        {
            // The first line uses the three-star limit and the second the two-star limit, both
            // with text key A1079.
            labelDescription1.text = LocalUtil.ToText(E_LocalizeKey.A1079, limitTimeStar3);
            labelDescription2.text = LocalUtil.ToText(E_LocalizeKey.A1079, limitTimeStar2);
            labelDescription3.text = LocalUtil.ToText(E_LocalizeKey.A1131);
            ShowWindow(true);
        }

        void OnClick()
        {
            // Only hides the window; the labels keep their text until the next ShowWindow call.
            ShowWindow(false);
        }
    }
}
