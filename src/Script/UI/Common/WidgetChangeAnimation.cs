/*
 * Cycles through a list of widgets by fading one out and then fading the next one in, looping for
 * as long as the object is enabled. The coroutine restarts from the first widget on every enable
 * and stops on disable. Timing uses real time, so the speed does not follow the game's time scale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Script.UI.Common
{
	public class WidgetChangeAnimation : MonoBehaviour 
    {
        private enum E_FadeType
        {
            FadeOut,
            FadeIn,
        }

        [SerializeField]
        private List<UIWidget> WidgetList = new List<UIWidget>();
        /// <summary>
        /// Length of one fade in seconds: 0.8 gives a timeRate of 1.25, so percentage reaches 1
        /// after 0.8 seconds.
        /// </summary>
        [SerializeField]
		private float AniTime = 0.8f;

        private EaseUtil mEase = new EaseUtil();

        private void OnEnable()
        {
            StopCoroutine("changeWidget");
            StartCoroutine("changeWidget");
        }

        private void OnDisable()
        {
            StopCoroutine("changeWidget");
        }

        IEnumerator changeWidget()
        {
            if (WidgetList.Count == 0)
            {
                Constants.LogError("Widget Count is ZERO");
                yield break;
            }

            float lastRealTime = Time.realtimeSinceStartup;
            float runningTime = 0f;
            float percentage = 0f;
            float timeRate = 1f / AniTime;

            float start = 1f;
            float end = 0f;
            float alpha = start;
            E_FadeType fadeType = E_FadeType.FadeOut;

            int widgetIndex = 0;
            // Starts with the first widget fully shown and all others at alpha 0.
            for (int i = 0; i < WidgetList.Count; i++)
            {
                WidgetList[i].alpha = (i == widgetIndex) ? start : end;
            }

            while (true)
            {
                runningTime = Time.realtimeSinceStartup - lastRealTime;
                percentage = runningTime * timeRate;

                switch (fadeType)
                {
                    // Fade out eases from 1 to 0 and fade in from 0 to 1, both driven by
                    // percentage.
                    case E_FadeType.FadeOut: alpha = mEase.EaseFunc(iTween.EaseType.easeInCirc)(start, end, percentage); break;
                    case E_FadeType.FadeIn: alpha = mEase.EaseFunc(iTween.EaseType.easeOutCirc)(end, start, percentage); break;
                }

                if (widgetIndex < WidgetList.Count)
                {
                    UIWidget widget = WidgetList[widgetIndex];
                    if (widget != null)
                    {                        
                        // A NaN ease result is written as alpha 0.
                        widget.alpha = float.IsNaN(alpha) ? 0f : alpha;
                    }
                }
                

                // When a fade ends, the clock restarts and the phase flips, and flipping to fade
                // in also moves to the next widget, wrapping to 0. With three widgets, widget 0
                // fades out, then widget 1 fades in and out, then widget 2, then widget 0 again.
                // No widget is held at full alpha between its fades.
                if (percentage >= 1f)
                {
                    lastRealTime = Time.realtimeSinceStartup;
                    fadeType++;
                    if (fadeType > E_FadeType.FadeIn)
                        fadeType = E_FadeType.FadeOut;

                    if (fadeType == E_FadeType.FadeIn)
                    {
                        widgetIndex++;
                        if (widgetIndex >= WidgetList.Count)
                            widgetIndex = 0;
                    }                    
                }

                yield return null;
            }
        }
	}
}
