/*
 * Shows the reward won by a roulette spin. RouletteWindow hands over its start and close buttons
 * through InitBtn. It disables them during a spin and calls ShowWindow(gift) when the spin ends.
 * Close hides the window and re-enables both buttons; it is reached from the OK button or the back
 * key. InitBtn must run before Close, because Close uses those references.
 */
using Script.Data.Enum;
using Script.Data.Item;
using Script.UI.Base;
using Script.UI.Common;
using UnityEngine;

namespace Script.UI.Roulette
{
    /// <summary>
    /// 룰렛 보상 결과창
    /// </summary>
    public class ResultWindow : WindowObject
    {
        private UIItem item;
        private UILabel labelDescription;
        private UIButtonHelper btnOK;

        private UICostButtonHelper btnStart;
        private UIButton btnClose;

        protected override void init()
        {
            item = GetUIContainer.Get<UIItem>("Item");
            labelDescription = GetUIContainer.Get<UILabel>("LabelDescription");
            btnOK = GetUIContainer.Get<UIButtonHelper>("BtnOK");

            EventDelegate.Add(btnOK.onClick, onClickedBtnOK);
        }

        protected override void destroy()
        {
        }
        
        protected override void overrideShowWindow(bool show)
        {
            if(show)
                SoundManager.Instance.PlayEffect(E_SoundPath.S21);
        }

        protected override void onLocalize()
        {
        }

        public void InitBtn(UICostButtonHelper btnStart, UIButton btnClose)
        {
            this.btnStart = btnStart;
            this.btnClose = btnClose;
        }

        public void ShowWindow(DGiftObject gift)
        {
            // The window is shown before it is filled, so the S21 sound from overrideShowWindow
            // starts as the reward appears.
            ShowWindow(true);

            item.SetData(gift);

            labelDescription.text = gift.TakeGiftDescription(true, true);
        }

        private void onClickedBtnOK()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);

            Close();
        }

        public void Close()
        {
            ShowWindow(false);
            btnStart.isEnabled = true;
            btnClose.isEnabled = true;
        }
    }
}
