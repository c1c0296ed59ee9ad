/*
 * Wraps a WebViewObject so a page can be shown inside a rectangle of the UI. Awake initializes the
 * view with a callback that logs each message the page sends. ShowWebView loads the stored URL and
 * injects page-to-app scripts. After two frames it sizes the view to the anchor transforms and
 * makes it visible.
 */
using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// The attribute makes AddComponent also add the WebViewObject that Awake fetches.
/// </summary>
[RequireComponent(typeof(WebViewObject))]
public class WebViewManager : MonoBehaviour
{
    WebViewObject webViewObject;
    Transform topLeftTF;
    Transform bottomRightTF;

    private static Action<string> OnDestroyedUI;
    private string url = "http://naver.com";
    public bool IsShow
    {
        get;
        private set;
    }
    void Awake()
    {
        webViewObject = GetComponent<WebViewObject>();
        webViewObject.Init((msg) =>
        {
            Constants.Log(string.Format("CallFromJS[{0}]", msg));
        });
    }

    public void Init(string url, Transform topLeft = null, Transform bottomRight = null)
    {
        SetURL(url);
        SetMargin(topLeft, bottomRight);
    }

    public void LoadWeb()
    {
        webViewObject.LoadURL(url);
    }

    public void SetURL(string url)
    {
        if(url.Contains("http://") == false && url.Contains("https://") == false)
            url = "http://" + url;
        this.url = url;
    }
    public void SetMargin(Transform topLeft, Transform bottomRight)
    {
        topLeftTF = topLeft;
        bottomRightTF = bottomRight;
    }

    public void ShowWebView(bool show, bool loadWeb)
    {
        // Repeated calls with the same state return here, so a second show neither reloads nor
        // re-injects scripts.
        if (this.IsShow == show)
            return;

        this.IsShow = show;

        if (show)
        {
            if (string.IsNullOrEmpty(url) == false)
            {
                if (loadWeb == true)
                    LoadWeb();

                // On Apple platforms this installs a window.Unity.call shim that passes messages
                // through a temporary iframe with a unity: source.
                switch (Application.platform)
                {
                    case RuntimePlatform.OSXEditor:
                    case RuntimePlatform.OSXPlayer:
                    case RuntimePlatform.IPhonePlayer:
                        webViewObject.EvaluateJS(
                            @"window.addEventListener('load', function() {"
                            + @"	window.Unity = {"
                            + @"		call:function(msg) {"
                            + @"			var iframe = document.createElement('IFRAME');"
                            + @"			iframe.setAttribute('src', 'unity:' + msg);"
                            + @"			document.documentElement.appendChild(iframe);"
                            + @"			iframe.parentNode.removeChild(iframe);"
                            + @"			iframe = null;"
                            + @"		}"
                            + @"	}"
                            + @"}, false);");
                        break;
                }

                // Once the page loads, every click calls Unity.call('clicked'), which reaches the
                // Awake callback and is logged.
                webViewObject.EvaluateJS(
                            @"window.addEventListener('load', function() {"
                            + @"	window.addEventListener('click', function() {"
                            + @"	Unity.call('clicked');"
                            + @"	}, false);"
                            + @"}, false);");
            }

            // StartCoroutine needs an active object. When the object is inactive, the view is not
            // made visible here.
            if (this.gameObject.activeInHierarchy)
                StartCoroutine(delaySetMargins ());
        }
        else
        {
            webViewObject.SetVisibility(false);
        }
    }

    public void ControlBack()
    {
        webViewObject.ControlBack();
    }

    public void ControlForward()
    {
        webViewObject.ControlForward();
    }

    public void ControlRefresh()
    {
        webViewObject.ControlRefresh();
    }

    /// <summary>
    /// Margins are set now and again after two end-of-frame waits, so anchor positions that moved
    /// in between are applied before the view appears.
    /// </summary>
    IEnumerator delaySetMargins()
    {
        setMargins();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        setMargins();
        webViewObject.SetVisibility(true);
    }

    void setMargins()
    {
        if (topLeftTF == null || bottomRightTF == null)
            return;

        Vector2 topLeft = UICamera.mainCamera.WorldToViewportPoint(topLeftTF.position);
        Vector2 bottomRight = UICamera.mainCamera.WorldToViewportPoint(bottomRightTF.position);

        int __left, __down, __right, __up;

        // Example: a 1000x800 screen with anchors at viewport (0.1, 0.9) and (0.9, 0.1) gives
        // __left 100, __down 80, __right 100 and __up 80.
        __left = Mathf.RoundToInt((float)Screen.width * topLeft.x);
        __down = Mathf.RoundToInt((float)Screen.height - (float)Screen.height * topLeft.y);
        __right = Mathf.RoundToInt((float)Screen.width - Screen.width * bottomRight.x);
        __up = Mathf.RoundToInt((float)Screen.height * bottomRight.y);

        // Margins that together meet or exceed the full width or height are reset to zero, so the
        // view then has no margin on any side.
        if ((__left + __right) >= Screen.width || (__down + __up) >= Screen.height)
        {
            __left = __right = __down = __up = 0;
        }

        webViewObject.SetMargins(__left, __down, __right, __up);
    }
}
