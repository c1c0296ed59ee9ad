/*
 * A yes/no popup that shows an item's current option beside a changed one and reports the choice
 * through a callback. The public ShowWindow overload stores the callback and fills both labels
 * before showing. OK reports true, while Cancel and Close both report false. Every button hides
 * the popup after it reports.
 */
using System;
using Script.Data.Enum;
using Script.UI.Common;

namespace Script.UI.GoldShop
{
    public class CapsuleRessultWindow : Base.WindowObject
    {
        private UIButton btnClose;
        private UIButtonHelper btnCancel;
        private UIButtonHelper btnOK;
        private UILabel labelDescription;
        private UILabel labelBefore;
        private UILabel labelAfter;

        /// <summary>
        /// Replaced on every ShowWindow call, so only the latest caller receives the answer.
        /// </summary>
        private Action<bool> onClicked{ get; set; }


        protected override void init ()
        {
            btnClose = GetUIContainer.Get<UIButton> ("btnClose");
            btnCancel = GetUIContainer.Get<UIButtonHelper> ("btnCancel");
            btnOK = GetUIContainer.Get<UIButtonHelper> ("btnOK");
            labelDescription = GetUIContainer.Get<UILabel> ("labelDescription");
            labelBefore = GetUIContainer.Get<UILabel> ("labelBefore");
            labelAfter = GetUIContainer.Get<UILabel> ("labelAfter");

            EventDelegate.Add (btnClose.onClick, onClickedBtnClose);
            EventDelegate.Add (btnCancel.onClick, onClickedBtnCancel);
            EventDelegate.Add (btnOK.onClick, onClickedBtnOK);
        }

        protected override void destroy ()
        {
        }

        protected override void overrideShowWindow (bool show)
        {
        }

        protected override void onLocalize ()
        {
            btnCancel.LocalKey = E_LocalizeKey.A95;
            btnOK.LocalKey = E_LocalizeKey.A635;
            labelDescription.text = LocalUtil.ToText (E_LocalizeKey.A636);
        }

        private void onClickedBtnClose ()
        {
            SoundManager.Instance.PlayEffect (E_SoundPath.BtnBack01);

            // Closing counts as declining, the same as Cancel, but with the back sound.
            CustomUtils.Execute (onClicked, false);
            ShowWindow (false);
        }

        private void onClickedBtnCancel ()
        {
            SoundManager.Instance.PlayEffect (E_SoundPath.BtnSelect01);

            CustomUtils.Execute (onClicked, false);
            ShowWindow (false);
        }

        private void onClickedBtnOK ()
        {
            SoundManager.Instance.PlayEffect (E_SoundPath.BtnSelect01);

            CustomUtils.Execute (onClicked, true);
            ShowWindow (false);
        }

        /// <summary>
        /// GoldShopUIManager wires SoulWindow's onShowChangeOptionPopup to this overload.
        /// </summary>
        public void ShowWindow (string mainOption, string changeOption, Action<bool> action)
        {
            onClicked = action;
            labelBefore.text = mainOption;
            labelAfter.text = changeOption;
            ShowWindow (true);
        }
    }
}
