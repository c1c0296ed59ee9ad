/*
 * On click, opens the web view UI at Url and plays a button sound.
 */
using UnityEngine;

namespace Script.UI.Webview
{
    public class WebViewButton : MonoBehaviour
    {
        public string Url;

        private void OnClick()
        {
            WebViewUIManager.CreateUI(Url);
            SoundManager.Instance.PlayEffect("Effect/UI/button(deny)");
        }
    }
}
