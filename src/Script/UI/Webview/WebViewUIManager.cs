/*
 * Opens a URL in an embedded web view window and reports back when the user closes it. CreateUI
 * builds the UI only when none exists, then shows its window with the URL and an optional
 * callback. The window adds a WebViewManager at init, gives it the anchor transforms that bound
 * the page, and routes its five buttons to it. Cancel destroys the UI and fires the callback once.
 */
using System;
using Script.UI.Base;
using UnityEngine;

namespace Script.UI.Webview
{
    #region Manager
    public class WebViewUIManager : UIManagerSingleton<WebViewUIManager>
    {
        protected override void init() { }
        protected override void destroy()  { }
        protected override void __setVisible(bool visible)  { }
        
        /// <summary>
        /// When the UI already exists this does nothing beyond the log, so a second URL or callback
        /// never reaches the open window.
        /// </summary>
        public static void CreateUI(string Url , Action<string> onDestroyedUI = null )
        {
            if(onDestroyedUI != null)
                Constants.Log("Method = ", onDestroyedUI.Method.Name);
            
            if(IsCreated == false)
                CreateUI((instance) => instance.GetWindow<WebViewWindow>().ShowWindow(true,Url, onDestroyedUI));
        }
    }
    #endregion
    #region Window
    public class WebViewWindow : WindowObject
    {
        private WebViewManager webViewManager;
        private Action<string> onDestroyedUI;
        public bool IsShowWebview => webViewManager.IsShow;
        
        protected override void init()
        {
            EventDelegate.Add(GetUIContainer.Get<UIButton>("btnBack").onClick, onClickedBack);
            EventDelegate.Add(GetUIContainer.Get<UIButton>("btnRefresh").onClick, onClickedRefresh);
            EventDelegate.Add(GetUIContainer.Get<UIButton>("btnForward").onClick, onClickedForward);
            EventDelegate.Add(GetUIContainer.Get<UIButton>("btnCancel").onClick, onClickedDone);
            EventDelegate.Add(GetUIContainer.Get<UIButton>("btnHome").onClick, onClickedHome);
            // Adding the component also adds the WebViewObject it requires. Every button handler
            // and IsShowWebview depend on this having run.
            webViewManager = gameObject.AddComponent<WebViewManager>();
            webViewManager.SetMargin(GetUIContainer.Get<UIWidget>("ltAnchor").cachedTransform, GetUIContainer.Get<UIWidget>("rbAnchor").cachedTransform);
        }
        protected override void destroy()
        {
        }

        protected override void overrideShowWindow(bool show)
        {
        }
        protected override void onLocalize() { }


        /// <summary>
        /// The URL and callback are replaced only when showing; hiding keeps the old callback for
        /// the cancel button.
        /// </summary>
        public void ShowWindow(bool show,string url = null, Action<string> onDestroyedUI = null)
        {
            base.ShowWindow(show);

            if (show == true)
            {
                this.onDestroyedUI = onDestroyedUI;
                webViewManager.SetURL(url);
            }

            ShowWebview(show);
        }

        public void ShowWebview(bool show)
        {
            // ShowWebView returns early when the state is unchanged, so showing twice does not
            // reload the page.
            webViewManager.ShowWebView(show, true);
            this.myGameObject.SetActive(show);
        }

        private void onClickedBack()
        {
            webViewManager.ControlBack();
        }
        

        private void onClickedForward()
        {
            webViewManager.ControlForward();
        }


        private void onClickedRefresh()
        {
            webViewManager.ControlRefresh();
        }

        private void onClickedDone()
        {
            // The UI is torn down before the callback runs. The callback gets null and is then
            // cleared, so it fires at most once per show.
            WebViewUIManager.DestroyUI();
            if (onDestroyedUI != null)
            {
                onDestroyedUI(null);
                onDestroyedUI = null;
            }
        }

        private void onClickedHome()
        {
            // Home reloads the URL that SetURL last stored.
            webViewManager.LoadWeb();
        }
        
    }
    #endregion
}
