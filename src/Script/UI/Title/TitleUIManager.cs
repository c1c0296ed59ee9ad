namespace Script.UI.Title
{
    using Script.UI.Base;
    using Script.UI.Terms;
    using System;
    using System.Collections;
    using UnityEngine;

    public class TitleUIManager : UIManagerSingleton<TitleUIManager>
    {
        protected override void destroy()
        {
            // Each removal here matches one subscription in init. A subscription added there needs
            // its removal here, or the singletons keep calling into a destroyed window.
            if (NonCreateSingleton<NetworkManager>.Instance != null)
            {
                NonCreateSingleton<NetworkManager>.Instance.onStartCheckSession    -= new Action(this.onStartCheckSession);
                NonCreateSingleton<NetworkManager>.Instance.onStartAuthConnect     -= new Action(this.onStartAuthConnect);
                NonCreateSingleton<NetworkManager>.Instance.onStartAuthLogin      -= new Action(this.onStartAuthLogin);
                NonCreateSingleton<NetworkManager>.Instance.onStartGameConnect     -= new Action(this.onStartGameConnect);
                NonCreateSingleton<NetworkManager>.Instance.onStartGameLogin      -= new Action(this.onStartGameLogin);
                NonCreateSingleton<NetworkManager>.Instance.onFinishedLoad         -= new Action(this.onFinishedLoad);
                // Delegate removal matches by target and method, so these lines detach the
                // handlers only while mTitleWindow is the same instance that init subscribed.
                NonCreateSingleton<NetworkManager>.Instance.onDownloadData         -= new LoadingTotalProcessEvent(this.mTitleWindow.SetProgress);
                NonCreateSingleton<NetworkManager>.Instance.onLoadData              -= new LoadingTotalProcessEvent(this.mTitleWindow.SetProgress);
                NonCreateSingleton<NetworkManager>.Instance.onLoadAnimation         -= new LoadingTotalProcessEvent(this.mTitleWindow.SetProgress);
                NonCreateSingleton<NetworkManager>.Instance.onDownloadSubData       -= new LoadingSubProcessEvent(this.mTitleWindow.SetSubProgress);
                NonCreateSingleton<NetworkManager>.Instance.onLoadSubData            -= new LoadingSubProcessEvent(this.mTitleWindow.SetSubProgress);
                NonCreateSingleton<NetworkManager>.Instance.onLoadSubAnimation       -= new LoadingSubProcessEvent(this.mTitleWindow.SetSubProgress);
            }
            if (Singleton<BundlePatchManager>.Instance != null)
            {
                Singleton<BundlePatchManager>.Instance.onCheckPatchlistVersion            -= new Action(this.onCheckPatchlistVersion);
                Singleton<BundlePatchManager>.Instance.onErrorAssetbundleDownloading      -= new Action<string>(this.onErrorAssetbundleDownloading);
                Singleton<BundlePatchManager>.Instance.onDownloadResource                  -= new LoadingTotalProcessEvent(this.mTitleWindow.SetProgress);
                Singleton<BundlePatchManager>.Instance.onDownloadSubResource               -= new LoadingSubProcessEvent(this.mTitleWindow.SetSubProgress);
            }
            // Also tears down the terms UI, which may still exist when the title screen goes away.
            UIManagerSingleton<TermsUIManager>.DestroyUI(null);
        }

        protected override void init()
        {
            // mTitleWindow is assigned before any subscription below, because the progress
            // handlers are bound to its methods.
            this.mTitleWindow        = base.GetWindow<TitleWindow>();
            this.mTitleWindow.onAniEnd = new Action(this.onAniEnd);
            this.mTitleWindow.ShowWindow(true);
            // Save data is initialised only when SaveDataManager.IsManager reports a manager.
            if (SaveDataManager.IsManager)
            {
                SaveDataManager.Instance.SaveData.init();
            }
            if (NonCreateSingleton<NetworkManager>.Instance != null)
            {
                NonCreateSingleton<NetworkManager>.Instance.onStartCheckSession           += new Action(this.onStartCheckSession);
                NonCreateSingleton<NetworkManager>.Instance.onStartAuthConnect            += new Action(this.onStartAuthConnect);
                NonCreateSingleton<NetworkManager>.Instance.onStartAuthLogin             += new Action(this.onStartAuthLogin);
                NonCreateSingleton<NetworkManager>.Instance.onStartGameConnect            += new Action(this.onStartGameConnect);
                NonCreateSingleton<NetworkManager>.Instance.onStartGameLogin             += new Action(this.onStartGameLogin);
                NonCreateSingleton<NetworkManager>.Instance.onFinishedLoad                += new Action(this.onFinishedLoad);
                // All total-progress events feed SetProgress and all sub-progress events feed
                // SetSubProgress; TitleWindow tells the stages apart by the E_ProcessType each
                // event passes.
                NonCreateSingleton<NetworkManager>.Instance.onDownloadData                 += new LoadingTotalProcessEvent(this.mTitleWindow.SetProgress);
                NonCreateSingleton<NetworkManager>.Instance.onLoadData                      += new LoadingTotalProcessEvent(this.mTitleWindow.SetProgress);
                NonCreateSingleton<NetworkManager>.Instance.onLoadAnimation                 += new LoadingTotalProcessEvent(this.mTitleWindow.SetProgress);
                NonCreateSingleton<NetworkManager>.Instance.onDownloadSubData               += new LoadingSubProcessEvent(this.mTitleWindow.SetSubProgress);
                NonCreateSingleton<NetworkManager>.Instance.onLoadSubData                    += new LoadingSubProcessEvent(this.mTitleWindow.SetSubProgress);
                NonCreateSingleton<NetworkManager>.Instance.onLoadSubAnimation               += new LoadingSubProcessEvent(this.mTitleWindow.SetSubProgress);
            }
            if (Singleton<BundlePatchManager>.Instance != null)
            {
                Singleton<BundlePatchManager>.Instance.onCheckPatchlistVersion            += new Action(this.onCheckPatchlistVersion);
                Singleton<BundlePatchManager>.Instance.onErrorAssetbundleDownloading       += new Action<string>(this.onErrorAssetbundleDownloading);
                Singleton<BundlePatchManager>.Instance.onDownloadResource                  += new LoadingTotalProcessEvent(this.mTitleWindow.SetProgress);
                Singleton<BundlePatchManager>.Instance.onDownloadSubResource               += new LoadingSubProcessEvent(this.mTitleWindow.SetSubProgress);
            }
            SoundManager.PlayBgmNativeS("BGM_Title_01");
        }

        private void onAniEnd()
        {
            // Sets one of the two flags nextStep checks, but calls AutoLogin directly rather than
            // going through nextStep.
            this.isAniEnd = true;
            NonCreateSingleton<LoginManager>.Instance.AutoLogin();
        }

        private IEnumerator waitShowTouchScreen()
        {
            yield return new WaitForSeconds(0.5f);
            this.mTitleWindow.SetActiveTitleLoading(false);
            this.mTitleWindow.SetActiveTouchScreen(true);
            this.mTitleWindow.SetActiveCopyRight(true);
            yield break;
        }

        public void ShowLoginButton(bool isShow)
        {
            this.mTitleWindow.SetActiveLoginButton(isShow);
        }

        /// <summary>
        /// isGuest defaults to false, the normal login path; only that path sends the ADBrix
        /// first-time event for agreeing to the terms.
        /// </summary>
        public void ShowAgreement(bool isGuest = false)
        {
            if (!isGuest)
            {
                NonCreateSingleton<ADBrixManager>.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.LINEAgreedonTerms);
            }
            // On the first call the guest flag and callback are set in the creation callback.
            // Later calls reuse the existing window and only update the guest flag and show it,
            // because the callback set at creation is still in place.
            if (!UIManagerSingleton<TermsUIManager>.IsCreated)
            {
                UIManagerBase<TermsUIManager>.CreateUI(delegate(TermsUIManager instance)
                {
                    instance.GetWindow<TermsWindow>().SetGuest(isGuest);
                    instance.GetWindow<TermsWindow>().SetCallback(new TermsWindow.OnTermsResult(this.termsCallback));
                });
            }
            else
            {
                UIManagerSingleton<TermsUIManager>.Instance.GetWindow<TermsWindow>().SetGuest(isGuest);
                UIManagerSingleton<TermsUIManager>.Instance.GetWindow<TermsWindow>().ShowWindow(true);
            }
        }

        private void termsCallback(bool isSuccess, bool isGuest)
        {
            // A Close result does nothing here, so the user stays on the title screen and can
            // press a login button again.
            if (isSuccess)
            {
                this.isShowAgreement = true;
                this.nextStep(isGuest);
            }
        }

        /// <summary>
        /// Does nothing unless isAniEnd and isShowAgreement are both true, and nothing in this
        /// class calls it again later. For example, if the terms are accepted before the animation
        /// ends, the flag is stored but no login starts from here.
        /// </summary>
        private void nextStep(bool isGuest = false)
        {
            if (NonCreateSingleton<NetworkManager>.Instance == null)
            {
                return;
            }
            if (this.isAniEnd && this.isShowAgreement)
            {
                // Hides the login buttons before logging in, so they cannot be pressed again while
                // the login runs.
                this.ShowLoginButton(false);
                if (isGuest)
                {
                    NonCreateSingleton<LoginManager>.Instance.GuestLogin();
                }
                else
                {
                    NonCreateSingleton<LoginManager>.Instance.Login();
                }
            }
        }

        private void onCheckPatchlistVersion()
        {
            this.mTitleWindow.SetText(LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A80));
        }

        private void onErrorAssetbundleDownloading(string bundleName)
        {
            // The bundle name is appended directly after the localized A81 text, with no
            // separator.
            this.mTitleWindow.SetText(LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A81) + bundleName);
        }

        private void onFinishedLoad()
        {
            this.mTitleWindow.CompleteLoading();
            base.StartCoroutine("waitShowTouchScreen");
        }

        private void onStartAuthConnect()
        {
            this.mTitleWindow.SetActiveTitleLoading(true);
            this.mTitleWindow.SetText(LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A73));
        }

        private void onStartAuthLogin()
        {
            this.mTitleWindow.SetText(LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A74));
        }

        private void onStartCheckSession()
        {
            this.mTitleWindow.SetActiveTitleLoading(true);
            // Uses a fixed English text rather than a localized key.
            this.mTitleWindow.SetText("Please Wait...");
        }

        private void onStartGameConnect()
        {
            this.mTitleWindow.SetText(LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A75));
        }

        private void onStartGameLogin()
        {
            this.mTitleWindow.SetText(LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A76));
        }

        protected override void __setVisible(bool visible)
        {
        }

        private TitleWindow mTitleWindow;

        private bool isAniEnd;

        /// <summary>
        /// Set only when the terms are accepted, and never cleared in this class.
        /// </summary>
        private bool isShowAgreement;
    }
}
