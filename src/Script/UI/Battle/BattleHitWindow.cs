/*
 * Shows the hit-combo counter driven by StageManager.onCombo. A positive count shows the counter
 * and replays the hit animation, and every tenth hit also flashes an effect that fades over one
 * second. A count of zero or less fades the counter out over half a second. Both fades use real
 * time, so changes to the game's time scale do not slow them. The coroutines are started by name
 * so that a new combo can stop them.
 */
using UnityEngine;
using System.Collections;
using Script.GameSystem.Manager;


namespace Script.UI.Battle
{
    public class BattleHitWindow : Script.UI.Base.WindowObject
    {
        private UILabel labelComboCount;
        private Animation animationHitCombo;
        private UIWidget widget;
        private UISprite spriteEffect;

        protected override void init()
        {
            // UI
            labelComboCount = GetUIContainer.Get<UILabel>("labelComboCount");
            animationHitCombo = GetUIContainer.Get<Animation>("animationHitCombo");
            widget = GetUIContainer.Get<UIWidget>("widget");
            spriteEffect = GetUIContainer.Get<UISprite>("spriteEffect");

            // Counter and effect stay invisible until the first combo arrives.
            widget.alpha = 0;
            spriteEffect.alpha = 0;

            // StageManager의 onCombo로 콤보를 가져옴.
            if (StageManager.Instance != null)
            {
                StageManager.Instance.onCombo += onCombo;
            }
        }
        protected override void destroy()
        {
            if (StageManager.Instance != null)
            {
                StageManager.Instance.onCombo -= onCombo;
            }
        }
        protected override void overrideShowWindow(bool show)
        {
        }
        protected override void onLocalize()
        {
        }
        private void onCombo(int combo)
        {
            // Stops any fade-out in progress so a new hit is not faded away.
            StopCoroutine("fadeOut");

            if (combo > 0)
            {
                widget.alpha = 1.0f;
                labelComboCount.text = combo.ToString();
                animationHitCombo.Play("HitCombo");

                // Triggers on 10, 20, 30 and so on.
                if (combo % 10 == 0)
                {
                    spriteEffect.alpha = 1.0f;
                    // Unity cannot start a coroutine on an inactive object, so when the window is
                    // inactive the flash is skipped and the alpha is cleared at once.
                    if (myGameObject.activeInHierarchy)
                    {
                        // Restarts the flash so back-to-back milestones each begin at full alpha.
                        StopCoroutine("showEffect");
                        StartCoroutine("showEffect", 1f);
                    }
                    else
                    {
                        spriteEffect.alpha = 0f;
                    }
                }
            }
            else
            {
                // The fade needs an active object; otherwise the counter is hidden immediately.
                if (myGameObject.activeInHierarchy)
                {
                    StartCoroutine("fadeOut", 0.5f);
                }
                else
                {
                    widget.alpha = 0f;
                }
            }
        }

        IEnumerator fadeOut(float aniTime)
        {
            // Real time is used so the fade duration ignores Time.timeScale.
            float lastRealTime = Time.realtimeSinceStartup;
            float runningTime = 0;
            float percentage = 0;
            float timeRate = 1f / aniTime;

            while (percentage < 1.0f)
            {
                runningTime = Time.realtimeSinceStartup - lastRealTime;
                // With aniTime 0.5 the rate is 2, so after 0.25 seconds the percentage is 0.5 and
                // the alpha is 0.5.
                percentage = runningTime * timeRate;

                widget.alpha = Mathf.Lerp(1, 0, percentage);

                yield return null;
            }

            // Sets the end value exactly after the loop exits.
            widget.alpha = 0f;
        }
        /// <summary>
        /// Same real-time fade as fadeOut, applied to the milestone effect sprite.
        /// </summary>
        IEnumerator showEffect(float aniTime)
        {
            float lastRealTime = Time.realtimeSinceStartup;
            float runningTime = 0;
            float percentage = 0;
            float timeRate = 1f / aniTime;

            while (percentage < 1.0f)
            {
                runningTime = Time.realtimeSinceStartup - lastRealTime;
                percentage = runningTime * timeRate;

                spriteEffect.alpha = Mathf.Lerp(1, 0, percentage);

                yield return null;
            }

            spriteEffect.alpha = 0f;
        }
    }
}
