/*
 * After the frame ends, switches the UIRoot to fit width on screens whose rounded aspect ratio is
 * below 1.59. It then sizes the top and bottom border widgets to the leftover height and hides
 * them. BorderSetActive only shows or hides the borders in fit-width mode.
 */
using UnityEngine;
using System.Collections;
using System;

public class UIResolutionHelper : NonCreateSingleton<UIResolutionHelper>
{
    [SerializeField] private UIWidget TopBorder;
    [SerializeField] private UIWidget BottomBorder;

    [SerializeField]
    private Vector2 standardScreenSize = new Vector2(1280f, 800f);

    /// <summary>
    /// Assigned in Start, so BorderSetActive and SetDepth need Start to have begun.
    /// </summary>
    public UIRoot root { get; private set; }

    IEnumerator Start()
    {
        float targetRatio = standardScreenSize.x / standardScreenSize.y;
        Vector2 screenSize = NGUITools.screenSize;
        float screenRatio = (float)Math.Round((screenSize.x / screenSize.y), 1);

        root = GetComponent<UIRoot>();
        yield return new WaitForEndOfFrame();

        if (screenRatio < 1.59f)
        {
            root.fitWidth = true;
            root.fitHeight = false;
        }

        int width = root.manualWidth;

        int height = root.activeHeight;

        float targetHeight = width / 1.6f;

        // E.g. manualWidth 1280 and activeHeight 960 give targetHeight 800 and a border height of
        // 80 + 2 = 82.
        int heightSize = Mathf.RoundToInt((height - targetHeight) / 2) + 2;

        TopBorder.height = heightSize;
        BottomBorder.height = heightSize;
        BorderSetActive(false);
    }

    public void BorderSetActive(bool _active)
    {
        if (root.fitWidth)
        {
            TopBorder.alpha = (_active) ? 1 : 0;
            BottomBorder.alpha = (_active) ? 1 : 0;
        }
    }

    public void SetDepth(int depth)
    {
        root.GetComponent<UIPanel>().depth = depth;
    }
}
