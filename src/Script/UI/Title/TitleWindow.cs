namespace Script.UI.Title
{
    using Script.UI.Base;
    using Script.UI.Common;
    using Script.UI.MessageBox;
    using System;
    using System.Collections;
    using UnityEngine;

    public class TitleWindow : WindowObject
    {
        public UITitleLoading GetTitleLoading
        {
            get
            {
                return this.mTitleLoading;
            }
        }

        protected override void init()
        {
            this.mTitleLoading     = base.GetUIContainer.Get<UITitleLoading>("TitleLoading");
            this.ani             = base.GetUIContainer.Get<Animation>("Ani");
            this.goTouchScreen    = base.GetUIContainer.Get<Transform>("TouchScreen").gameObject;
            this.label           = base.GetUIContainer.Get<UILabel>("Label");
            this.touchCollider   = base.GetUIContainer.Get<BoxCollider2D>("TouchCollider");
            this.goCopyRight     = base.GetUIContainer.Get<UILabel>("LabelCopyright").gameObject;
            this.btnLineLogin     = base.GetUIContainer.Get<UIButtonHelper>("BtnLineLogin");
            this.btnLineGuestLogin = base.GetUIContainer.Get<UIButtonHelper>("BtnLineGuestLogin");
            UIEventListener.Get(this.goTouchScreen).onClick = new UIEventListener.VoidDelegate(this.onClickedTouchScreen);
            // Enum.GetValues returns the values sorted by underlying value, so the last entry is
            // the largest. totalTypeCount is that largest value and is the denominator for every
            // bar position.
            this.enumArray     = Enum.GetValues(typeof(E_ProcessType));
            this.totalTypeCount = (int)this.enumArray.GetValue(this.enumArray.Length - 1);
            this.SetActiveTouchScreen(false);
            this.SetActiveTitleLoading(false);
            this.SetActiveCopyRight(false);
            this.btnLineLogin.SetActive(false);
            this.btnLineGuestLogin.SetActive(false);
            EventDelegate.Add(this.btnLineLogin.onClick, new EventDelegate.Callback(this.onClickedBtnLogin));
            EventDelegate.Add(this.btnLineGuestLogin.onClick, new EventDelegate.Callback(this.onClickedBtnGuestLogin));
            if (NonCreateSingleton<LoginManager>.Instance.LoginType == LoginManager.E_LoginType.Line)
            {
                Vector3 localPosition = this.btnLineLogin.GetLabel.transform.localPosition;
                this.btnLineLogin.GetLabel.transform.localPosition = new Vector3(0f, localPosition.y, 0f);
                base.GetUIContainer.Get<Transform>("TitleSEA").gameObject.SetActive(false);
                base.GetUIContainer.Get<UISprite>("LineSprite").cachedGameObject.SetActive(false);
                base.GetUIContainer.Get<Transform>("JalnoRex").gameObject.SetActive(false);
                // Setting the value to 1 and then calling SetStartToCurrentValue makes the tween's
                // start value full alpha.
                base.GetUIContainer.Get<TweenAlpha>("LogoGravity").value = 1f;
                base.GetUIContainer.Get<TweenAlpha>("LogoGravity").SetStartToCurrentValue();
                base.GetUIContainer.Get<UILabel>("LabelCopyright").text = "Published by ⓒ 2015  Sample Games Ltd. All Rights Reserved";
            }
        }

        /// <summary>
        /// In the first dialog, its first callback takes the normal login path and its second opens
        /// another dialog. Only the yes callback of that second dialog starts the guest terms flow,
        /// so a guest login needs two choices.
        /// </summary>
        private void onClickedBtnGuestLogin()
        {
            MessageBoxUIManager.ShowYesNo(LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A927), delegate
            {
                this.onClickedBtnLogin();
            }, delegate
            {
                MessageBoxUIManager.ShowYesNo(LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A928), delegate
                {
                    UIManagerSingleton<TitleUIManager>.Instance.ShowAgreement(true);
                }, null, null, null, null, false);
            }, LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A929), LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A930), null, false);
        }

        private void onClickedBtnLogin()
        {
            UIManagerSingleton<TitleUIManager>.Instance.ShowAgreement(false);
        }

        /// <summary>
        /// Without a PushNotification instance the tap is ignored and the collider stays enabled.
        /// Otherwise the collider is disabled, so SendUserInfo is sent once per tap prompt.
        /// </summary>
        private void onClickedTouchScreen(GameObject go)
        {
            if (NonCreateSingleton<PushNotification>.Instance == null)
            {
                return;
            }
            this.touchCollider.enabled = false;
            this.label.text            = "Please Wait...";
            if (NonCreateSingleton<NetworkManager>.Instance != null)
            {
                NonCreateSingleton<NetworkManager>.Instance.SendUserInfo();
            }
        }

        protected override void destroy()
        {
        }

        protected override void overrideShowWindow(bool show)
        {
            if (show)
            {
                // Stops any running checkAniPlay first, so repeated ShowWindow(true) calls leave
                // only one waiter and onAniEnd fires once.
                base.StopCoroutine("checkAniPlay");
                base.StartCoroutine("checkAniPlay");
            }
        }

        protected override void onLocalize()
        {
            // For Line login the button texts are fixed English strings; for any other type they
            // come from localization.
            if (NonCreateSingleton<LoginManager>.Instance.LoginType == LoginManager.E_LoginType.Line)
            {
                this.btnLineLogin.ButtonText     = "Login";
                this.btnLineGuestLogin.ButtonText = "GuestLogin";
            }
            else
            {
                this.btnLineLogin.ButtonText     = LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A616);
                this.btnLineGuestLogin.ButtonText = LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A617);
            }
        }

        /// <summary>
        /// The first loop waits for the animation to begin, because it may not be playing yet when
        /// the window is shown; the second waits for it to stop. If the animation never plays,
        /// onAniEnd is never raised.
        /// </summary>
        private IEnumerator checkAniPlay()
        {
            while (!this.ani.isPlaying)
            {
                yield return null;
            }
            while (this.ani.isPlaying)
            {
                yield return null;
            }
            if (this.onAniEnd != null)
            {
                this.onAniEnd();
            }
            yield break;
        }

        public void SetActiveLoginButton(bool isActive)
        {
            this.btnLineLogin.SetActive(isActive);
            this.btnLineGuestLogin.SetActive(isActive);
        }

        public void SetActiveTitleLoading(bool isEnable)
        {
            this.mTitleLoading.SetActive(isEnable);
        }

        public void SetActiveTouchScreen(bool isEnable)
        {
            // Unity's bool test on a GameObject is false for a missing or destroyed object, so the
            // call is then skipped; the activeSelf check avoids a redundant SetActive.
            if (this.goTouchScreen)
            {
                if (this.goTouchScreen.activeSelf == isEnable)
                {
                    return;
                }
                this.goTouchScreen.SetActive(isEnable);
            }
        }

        public void SetActiveCopyRight(bool active)
        {
            this.goCopyRight.SetActive(active);
        }

        public void SetText(string text)
        {
            this.mTitleLoading.SetText(text);
        }

        public void SetSubProgress(E_ProcessType type, float progress)
        {
            this.mTitleLoading.SetSubProgress(type, progress);
        }

        /// <summary>
        /// start == 0 marks the first step of a stage: the bar's base becomes the share of the
        /// previous enum value, and the cap becomes this type's own share. Example with enum values
        /// 2 and 5 in a row and a largest value of 10: entering the type worth 5 gives a base of
        /// 2/10 = 0.2 and a cap of 5/10 = 0.5.
        /// </summary>
        public void SetProgress(E_ProcessType type, int start, int end)
        {
            if (type == E_ProcessType.None)
            {
                return;
            }
            if (start == 0)
            {
                int num = Array.IndexOf(this.enumArray, type) - 1;
                // If type is the lowest value, the index is -1; if it is not found, the index is
                // -2. In both cases the saved base is left unchanged.
                if (num >= 0 && num < this.enumArray.Length)
                {
                    float num2 = (int)this.enumArray.GetValue(num);
                    this.mTitleLoading.SetSavedPercent(num2 / (float)this.totalTypeCount);
                }
                // Stored in a field, so later calls for the same stage with start > 0 reuse the
                // cap set on its first step.
                this.max = (float)type / (float)this.totalTypeCount;
            }
            this.mTitleLoading.SetTotalProgress(type, start, end, this.max);
        }

        public void CompleteLoading()
        {
            this.SetText(LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A77));
            this.mTitleLoading.CompleteLoading();
        }

        private UITitleLoading mTitleLoading;

        private Animation ani;

        
        private GameObject goTouchScreen;

        
        private GameObject goCopyRight;

        private UILabel label;
        
        private BoxCollider2D touchCollider;
        
        private UIButtonHelper btnLineLogin;
        
        private UIButtonHelper btnLineGuestLogin;
        
        public Action onAniEnd;

        private int totalTypeCount;

        private float max;

        
        private Array enumArray;
    }
}
