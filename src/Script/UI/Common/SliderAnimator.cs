/*
 * Drives a UISlider as a gauge while waiting for a server reply, timing every tween with real
 * time. StartAnimator fills from 0 to waitValue, then wait phases run back to back, each easing to
 * a random point near waitValue. FinishAnimator fills to 1, raises onFinished and resets to 0 a
 * second later. StopAnimator drains to 0 and raises onStopped. All phases share the start, end and
 * timing fields, so each public call stops every phase before starting its own.
 */
using UnityEngine;
using System.Collections;

namespace Script.UI.Common
{
    /// <summary>
    /// 서버 응답을 기다리는 게이지 UI 애니메이션
    /// </summary>
	public class SliderAnimator : FindComponent
    {
        public System.Action onFinished { get; set; }

        public System.Action onStopped { get; set; }



        /// <summary>
        /// realtimeSinceStartup is not scaled by Time.timeScale, so the gauge keeps moving while
        /// the game is paused.
        /// </summary>
        private float currentTime { get
        {
            return Time.realtimeSinceStartup;
        } }

        [SerializeField]
        private UISlider slider;

        private float start;

        private float end;

        private float runningTime;

        private float lastRealTime;

        /// <summary>
        /// Duration of the current phase, set by initAnimate from the distance the slider has to
        /// travel.
        /// </summary>
        private float tweenTime;

        private float percentage;

        [TooltipCustomAttribute("기다리는 지점", "서버 응답이 오기 전에는 여기까지만 올라갑니다.", null)]
        public float waitValue = 0.7f;

        [TooltipCustomAttribute("기다릴 때 움직이는 범위", "멈춰 있을 때, 왔다 갔다 하는 범위입니다.", null)]
        public float waitValueRange = 0.15f;

        /// <summary>
        /// Seconds for a full 0-to-1 sweep; shorter moves take proportionally less time.
        /// </summary>
        [TooltipCustomAttribute("총 걸리는 시간", "Default = 3f", null)]
        public float totalTweenTime = 3f;

        private void Start()
        {
            Init();
        }

        public void Init()
        {
            slider.value = 0f;
        }

        [ContextMenu("StartAnimator")]
        public void StartAnimator()
        {
            // Coroutines are started by name so these string-based StopCoroutine calls can find
            // and stop them.
            stopThisAllCoroutine();
            StartCoroutine("startAnimate");
        }

        [ContextMenu("FinishAnimator")]
        public void FinishAnimator()
        {
            stopThisAllCoroutine();
            StartCoroutine("finishAnimate");
        }

        [ContextMenu("StopAnimator")]
        public void StopAnimator()
        {
            stopThisAllCoroutine();
            StartCoroutine("stopAnimate");
        }




        private IEnumerator startAnimate()
        {
            start = 0f;
            end = waitValue;
            
            initAnimate();

            Constants.LogError("Start = " + start + ", End = " + end + ", tweenTime = " + tweenTime);

            while (percentage < 1)
            {
                // Adds each frame's real-time delta to runningTime, with lastRealTime carried from
                // initAnimate, rather than relying on Time.deltaTime.
                runningTime += (currentTime - lastRealTime);
                percentage = runningTime / tweenTime;
                lastRealTime = currentTime;
                // Mathf.Lerp clamps the factor to 1, so an overshoot on the last frame lands
                // exactly on end.
                slider.value = Mathf.Lerp(start, end, percentage);

                yield return null;
            }

            // Hands off to the wait loop. waitAnimate restarts itself when it finishes, so the
            // wait phase lasts until a public call stops it.
            startWaitAnimate();
        }

        private IEnumerator waitAnimate()
        {
            start = slider.value;
            // With waitValue 0.7 and waitValueRange 0.15, each wait target falls between 0.55 and
            // 0.85.
            end = getRandomWaitValue(start);

            initAnimate();

            Constants.LogError("Start = " + start + ", End = " + end + ", tweenTime = " + tweenTime);

            while (percentage < 1)
            {
                runningTime += (currentTime - lastRealTime);
                percentage = runningTime / tweenTime;
                lastRealTime = currentTime;
                slider.value = Mathf.Lerp(start, end, percentage);

                yield return null;
            }
            startWaitAnimate();
        }

        private IEnumerator finishAnimate()
        {
            start = slider.value;
            end = 1f;

            initAnimate();

            Constants.LogError("Start = " + start + ", End = " + end + ", tweenTime = " + tweenTime);

            while (percentage < 1)
            {
                runningTime += (currentTime - lastRealTime);
                percentage = runningTime / tweenTime;
                lastRealTime = currentTime;
                slider.value = Mathf.Lerp(start, end, percentage);

                yield return null;
            }
            if(onFinished != null)
            {
                onFinished();
            }
            
            // WaitForSeconds uses scaled time, unlike the tween above, so this reset waits longer
            // under slow motion and never completes while timeScale is 0.
            yield return new WaitForSeconds(1f);

            // Returns the slider to empty so the next StartAnimator begins from 0.
            Init();
        }

        private IEnumerator stopAnimate()
        {
            start = slider.value;
            end = 0f;

            initAnimate();

            while (percentage < 1)
            {
                runningTime += (currentTime - lastRealTime);
                percentage = runningTime / tweenTime;
                lastRealTime = currentTime;
                slider.value = Mathf.Lerp(start, end, percentage);

                yield return null;
            }
            if (onStopped != null)
            {
                onStopped();
            }
        }

        private void stopThisAllCoroutine()
        {
            StopCoroutine("startAnimate");
            StopCoroutine("waitAnimate");
            StopCoroutine("finishAnimate");
            StopCoroutine("stopAnimate");
        }

        private void initAnimate()
        {
            runningTime = 0f;
            percentage = 0f;
            lastRealTime = currentTime;

            // Keeps speed constant across phases. From 0 to 0.7 with 3 s total gives 2.1 s; from
            // 0.7 to 0.55 gives 0.45 s.
            tweenTime = totalTweenTime * Mathf.Abs(end - start);
        }

        private float getRandomWaitValue(float start)
        {
            float ran = Random.Range(waitValue - waitValueRange, waitValue + waitValueRange);

            // Re-rolls while the target equals the current value, so a wait move has non-zero
            // length and tweenTime stays above 0. With a zero range it returns waitValue as is.
            while (start == ran && waitValueRange != 0f)
            {
                ran = Random.Range(waitValue - waitValueRange, waitValue + waitValueRange);
            }

            return ran;
        }

        private void startWaitAnimate()
        {
            StartCoroutine("waitAnimate");
        }

        public override void Find()
        {
            // Takes the first UISlider on this object or its children.
            slider = GetComponentInChildren<UISlider>();
        }
    }
}
