/*
 * Shows a waiting window while a multi-dungeon match is being found, with a progress bar that
 * loops forever. Both the close and cancel buttons play a sound and send a direct match-cancel
 * request. The window hides only when MultiDungeonManager reports the cancel as successful, not
 * when the button is pressed.
 */
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;
using UnityEngine;

namespace Script.UI.WorldMap
{
    public class PartyMatchingWindow : WindowObject
    {
        //  Control.
        private UILabel             labelTitle       = null;
        private UILabel             labelDescription = null;
        private UIProgressBar       progressBar      = null;
        private UIButtonHelper      btnCancel        = null;

        /// <summary>
        /// Fill per second: the default 0.05 takes about 20 seconds for one pass from 0 to 1.
        /// </summary>
        public float IncreaseValue = 0.05f;

        protected override void init()
        {
            this.labelTitle = this.GetUIContainer.Get<UILabel>("LabelTitle");
            this.labelDescription = this.GetUIContainer.Get<UILabel>("LabelDescription1");
            UIButton btnClose = this.GetUIContainer.Get<UIButton>("BtnClose");
            this.btnCancel = this.GetUIContainer.Get<UIButtonHelper>("BtnCancel");
            this.progressBar = this.GetUIContainer.Get<UIProgressBar>("ProgressBar");
            // Listeners run in the order added, so the sound plays before the cancel request is
            // sent.
            EventDelegate.Add(btnClose.onClick, () =>{SoundManager.Instance.PlayEffect(E_SoundPath.BtnBack01);});
            EventDelegate.Add(btnClose.onClick, this.onClickedCancel);
            EventDelegate.Add(this.btnCancel.onClick, () => { SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01); });
            EventDelegate.Add(this.btnCancel.onClick, this.onClickedCancel);

            // The manager must already exist at init because its instance is used here without a
            // check.
            NonCreateSingleton<MultiDungeonManager>.Instance.OnMatchCancelEvent += this.onMatchCancel;
        }

        protected override void destroy()
        {
            NonCreateSingleton<MultiDungeonManager>.Instance.OnMatchCancelEvent -= this.onMatchCancel;
        }

        protected override void overrideShowWindow(bool show)
        {
            if(true == show)
            {
                this.progressBar.value = 0f;
            }
        }

        private void Update()
        {
            // Wraps back to 0 once full, so the bar keeps looping while matching is in progress.
            if (1f <= this.progressBar.value)
            {
                this.progressBar.value = 0f;
            }

            this.progressBar.value += this.IncreaseValue * Time.deltaTime;
        }

        protected override void onLocalize()
        {
            this.labelTitle.text = LocalUtil.ToText(E_LocalizeKey.A456);
            this.btnCancel.LocalKey = E_LocalizeKey.A95;
            this.labelDescription.text = LocalUtil.ToText(E_LocalizeKey.A457);
        }

        public void MatchingCancel()
        {
            // Sends the cancel only while the window is shown, so calls made while it is hidden do
            // nothing.
            if (true == this.IsShow)
            {
                onClickedCancel();
            }
        }

        private void onClickedCancel()
        {
            MultiDungeonManager.Instance.SendMatchDungeonDailyDirectCancel(0, true);
        }

        private void onMatchCancel(bool isSuccess)
        {
            // On a failed cancel the window stays open and matching continues.
            if (true == isSuccess)
            {
                this.ShowWindow(false);
            }
        }
    }
}
