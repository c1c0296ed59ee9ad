using UnityEngine;

namespace Script.UI.Common
{
    /// <summary>
    /// A progress bar with its "current / max" label; without a known max (0 or less) the bar is
    /// empty and the label shows the current value only.
    /// </summary>
    public class UISliderHelper : FindComponent
    {
        [SerializeField]
        private UISlider slider;
        [SerializeField]
        private UILabel label;

        public void SetData(int cur, int max)
        {
            if (slider == null)
                Find();

            if (slider != null)
                slider.value = max > 0 ? Mathf.Clamp01((float)cur / max) : 0f;
            if (label != null)
                label.text = max > 0 ? cur + " / " + max : cur.ToString();
        }

        public override void Find()
        {
            slider = GetComponent<UISlider>();
            label = GetComponentInChildren<UILabel>(true);
        }
    }
}
