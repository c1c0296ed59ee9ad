/*
 * SetValue resets the label through Init, writes the signed change at full alpha and, while the
 * object is active, starts showChange, which holds for holdTime and then fades alpha linearly to
 * zero over fadeTime.
 */
using System.Collections;
using UnityEngine;

namespace Script.UI.Common
{
    /// <summary>
    /// Shows how much a value changed ("+2", "-1") on its label, holds it, then fades it out.
    /// </summary>
    public class UILabelChangeAnimation : FindComponent
    {
        [SerializeField]
        private UILabel label;
        [SerializeField]
        private float holdTime = 1f;
        [SerializeField]
        private float fadeTime = 0.5f;

        /// <summary>
        /// Hides the label and stops a running change.
        /// </summary>
        public void Init()
        {
            // Started and stopped by name, so a new value restarts the hold instead of running two
            // fades at once.
            StopCoroutine("showChange");
            if (label == null)
                Find();
            if (label == null)
                return;
            label.text = string.Empty;
            label.alpha = 0f;
        }

        public void SetValue(float change)
        {
            Init();
            if (label == null)
                return;

            // Only positive values get a prefix: 2 shows "+2", -1 keeps its own "-1", 0 shows "0".
            label.text = change > 0 ? "+" + change : change.ToString();
            label.alpha = 1f;
            // On an inactive object the text stays at full alpha with no fade.
            if (gameObject.activeInHierarchy)
                StartCoroutine("showChange");
        }

        private IEnumerator showChange()
        {
            yield return new WaitForSeconds(holdTime);

            float time = 0f;
            while (time < fadeTime)
            {
                time += Time.deltaTime;
                // With fadeTime 0.5, after 0.2 seconds alpha is 0.6.
                label.alpha = 1f - Mathf.Clamp01(time / fadeTime);
                yield return null;
            }
            // Also covers a fadeTime of zero or less, where the loop never runs.
            label.alpha = 0f;
        }

        public override void Find()
        {
            label = GetComponent<UILabel>();
        }
    }
}
