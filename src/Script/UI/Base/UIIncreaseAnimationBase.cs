/*
 * Base for a value label and slider that animate toward a new fill ratio. A subclass calls
 * setValue to write the label and record the new ratio and its direction, then calls
 * _AnimationAfterStop to restart the tween toward that ratio. After the tween ends, onEnd is
 * called. While the object is inactive the coroutine cannot start, so the two-slider version sets
 * the main slider directly instead.
 */
namespace Script.UI.Base
{
    using System.Collections;
    using UnityEngine;

    public abstract class UIIncreaseAnimationBase : MonoBehaviour
    {
        protected enum E_LabelType
        {
            None,
            CurMax,
            Cur,
            CurMaxPer,
        }

        protected enum E_Animate
        {
            None,
            Increase,
            Decrease,
        }

        #region Designer
        [SerializeField]
        private UILabel labelValue;
        #endregion Designer

        protected GameObject myGameObject;

        protected float tweenTime = 0.25f;

        protected E_Animate _aniState;

        /// <summary>
        /// Starts at -1, below any ratio from non-negative values, so the first setValue with such
        /// values always reports Increase.
        /// </summary>
        private float rate = -1f;

        protected E_LabelType _labelType = E_LabelType.CurMax;

        protected abstract void onEnd();

        protected virtual void Awake()
        {
            this.myGameObject = base.gameObject;
        }

        protected virtual void setValue(int cur, int max)
        {
            switch(this._labelType)
            {
                case E_LabelType.CurMax:
                    this.labelValue.text = cur + " / " + max;
                    break;
                case E_LabelType.Cur:
                    this.labelValue.text = cur.ToString();
                    break;
                case E_LabelType.CurMaxPer:
                    // A max of 0 is treated as 1 to avoid dividing by zero. For example, cur 3 and
                    // max 8 gives 0.375 and shows "37%", because the value is floored.
                    var tValue = (float)cur / (max == 0 ? 1 : max);
                    this.labelValue.text = Mathf.FloorToInt(tValue * 100) + "%";
                    break;
            }

            var rate = (float)cur / (max == 0 ? 1 : max);
            // The ratio is compared with the previous one, so Increase or Decrease tells the
            // subclass which way the slider will move.
            this._aniState = rate == this.rate ? E_Animate.None : rate > this.rate ? E_Animate.Increase : E_Animate.Decrease;
            this.rate = rate;
        }

        protected void _AnimationAfterStop(UISlider sliderMain)
        {
            if(this.myGameObject.activeInHierarchy)
            {
                // The coroutine is started by name so that it can also be stopped by name, which
                // ends any running tween before the new one starts.
                this.StopCoroutine("startAnimation");
                this.StartCoroutine("startAnimation", sliderMain);
            }
        }

        protected void _AnimationAfterStop(UISlider sliderMain, UISlider sliderBack)
        {
            if (this.myGameObject.activeInHierarchy)
            {
                this.StopCoroutine("startAnimation");
                this.StartCoroutine("startAnimation", sliderMain);
            }
            else
            {
                // An inactive object cannot run coroutines, so the main slider jumps straight to
                // the target. The back slider always jumps at once.
                sliderMain.value = this.rate;
            }

            sliderBack.value = this.rate;
        }

        private IEnumerator startAnimation(UISlider slider)
        {
            float runningTime = 0f;
            float percentage = 0f;

            // Real time is used instead of scaled time, so the tween still finishes when the time
            // scale is zero.
            float lastRealTime = Time.realtimeSinceStartup;

            float start = slider.value;

            while (percentage < 1f)
            {
                runningTime += Time.realtimeSinceStartup - lastRealTime;

                // Once the percentage reaches 1 the loop ends. Lerp clamps its factor to 1, so the
                // final frame lands exactly on the target ratio.
                percentage = runningTime / this.tweenTime;

                lastRealTime = Time.realtimeSinceStartup;

                slider.value = Mathf.Lerp(start, this.rate, percentage);

                yield return null;
            }
            this.onEnd();
        }

        public void SetActive(bool isEnable)
        {
            CustomUtils.SetActive(this.myGameObject, isEnable);
        }
    }
}
