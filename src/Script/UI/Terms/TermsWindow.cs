/*
 * Shows a terms window with OK and Close buttons above an embedded web view, and reports the
 * user's choice through the callback given to SetCallback. Showing or hiding the window also shows
 * or hides the web view. The flag given to SetGuest is passed back unchanged in the callback, so
 * the caller knows which login path it came from.
 */
namespace Script.UI.Terms
{
    using Script.UI.Base;
    using Script.UI.Common;
    using System;
    using UnityEngine;

    public class TermsWindow : WindowObject
    {
        /// <summary>
        /// Returns the web view manager's own visibility state, not the window's.
        /// </summary>
        public bool IsShowWebview
        {
            get
            {
                return this.webviewManager.IsShow;
            }
        }

        protected override void destroy()
        {
        }

        protected override void init()
        {
            this.btnOK   = base.GetUIContainer.Get <UIButtonHelper>("BtnOK");
            this.btnClose = base.GetUIContainer.Get<UIButtonHelper>("BtnClose");
            this.labelTitle = base.GetUIContainer.Get<UILabel>("Label");
            // The web view component is added at init, so init must run before IsShowWebview or
            // ShowWebview are used, or webviewManager is still null.
            this.webviewManager      = base.myGameObject.AddComponent<WebViewManager>();
            EventDelegate.Add(this.btnOK.onClick, new EventDelegate.Callback(this.onClickedOK));
            EventDelegate.Add(this.btnClose.onClick, new EventDelegate.Callback(this.onClickedClose));
            // Loads the terms page with a lang query taken from OptionManager's LanguageByCountry,
            // and fits the view between the topLeft and bottomRight widgets' transforms.
            this.webviewManager.Init("http://terms2.line.me/LGAPP_term/sp" + "?lang=" + NonCreateSingleton<OptionManager>.Instance.LanguageByCountry, base.GetUIContainer.Get<UIWidget>("topLeft").cachedTransform, base.GetUIContainer.Get<UIWidget>("bottomRight").cachedTransform);
        }

        private void onClickedClose()
        {
            // Close reports false but keeps the terms UI alive, so a later ShowAgreement can show
            // this same window again.
            this.onTermsResult(false, this.isGuest);
            base.ShowWindow(false);
        }

        private void onClickedOK()
        {
            // onTermsResult is called without a null check, so SetCallback must run before either
            // button can be pressed.
            this.onTermsResult(true, this.isGuest);
            base.ShowWindow(false);
            // OK also destroys the whole terms UI, so the next ShowAgreement builds a fresh one.
            UIManagerSingleton<TermsUIManager>.DestroyUI(null);
        }

        protected override void onLocalize()
        {
            this.labelTitle.text = LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A875);
            this.btnOK.ButtonText  = LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A94);
            this.btnClose.ButtonText = LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A96);
        }

        protected override void overrideShowWindow(bool show)
        {
            // Every ShowWindow call sets the web view's visibility to match the window's.
            this.ShowWebview(show);
        }

        public void SetCallback(OnTermsResult onTermsResult)
        {
            this.onTermsResult = onTermsResult;
        }

        public void SetGuest(bool isGuest)
        {
            this.isGuest = isGuest;
        }

        public void ShowWebview(bool show)
        {
            this.webviewManager.ShowWebView(show, true);
        }

        private UIButtonHelper btnOK;
        
        private UIButtonHelper btnClose;

        
        private UILabel labelTitle;

        
        private TermsWindow.OnTermsResult onTermsResult;

        private WebViewManager webviewManager;

        private bool isGuest;

        /// <summary>
        /// isSuccess is true only from the OK button; isGuest echoes the value last passed to
        /// SetGuest.
        /// </summary>
        public delegate void OnTermsResult(bool isSuccess, bool isGuest);
    }
}
