/*
 * Fades its widget from transparent to opaque when shown and hides at once when closed.
 */
using Script.Data.Enum;
using Script.UI.Common;
using UnityEngine;

namespace Script.UI.GoldShop
{

    /// <summary>
    /// 모든 입력차단 윈도우
    /// </summary>
    public class BlockWindow : Base.WindowObject
    {
        public float AniSpeed = 0.5f;
        public iTween.EaseType EaseType;

        // Ease UtilClass
        private EaseUtil ease = new EaseUtil ();

        private UIWidget widget;

        protected override void init ()
        {
             widget = GetUIContainer.Get<UIWidget> ("widget");
        }

        protected override void destroy ()
        {
        }

        protected override void overrideShowWindow (bool show)
        {

        }

        protected override void onLocalize ()
        {
        }

        /// <summary>
        /// Stops a fade that is already running, so a repeated show restarts the fade rather than
        /// running two coroutines on the same alpha.
        /// </summary>
        public void ShowAniWindow (bool isShow)
        {
            StopCoroutine ("showAniWindow");

            ShowWindow (isShow);
            if (isShow)
                StartCoroutine ("showAniWindow");

        }

        private System.Collections.IEnumerator showAniWindow ()
        {
            float lastRealTime = Time.realtimeSinceStartup;
            float runningTime = 0;
            float percentage = 0;
            // AniSpeed is the fade length in seconds: 0.5 gives a rate of 2, so after 0.25 s the
            // ease runs at 0.5. Real time is used, so the fade ignores Time.timeScale.
            float timeRate = 1 / AniSpeed;

        while (percentage < 1) {
            runningTime = Time.realtimeSinceStartup - lastRealTime;
            percentage = runningTime * timeRate;

            widget.alpha = ease.EaseFunc (EaseType) (0.0f, 1.0f, percentage);

            yield return null;
        }

        // The last frame can overshoot 1, so alpha is pinned to exactly 1.
        widget.alpha = 1.0f;
        }
    }
}
