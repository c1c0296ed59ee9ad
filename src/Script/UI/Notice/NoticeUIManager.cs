/*
 * Shows a short notice that holds for a moment, fades out and removes itself. Both ShowNotice
 * overloads accept either raw text or a localization key. If an instance already exists, they
 * reuse it; otherwise they create one and show the message in the creation callback. showNotice
 * stores the text and background flag and restarts autoRemoveMessage. The coroutine shows the text
 * at full alpha, waits autoRemoveIdleTime seconds, fades over autoRemoveTime seconds, then
 * destroys the UI.
 */
using UnityEngine;

using System.Collections;

using Script.UI.Base;
using Script.Data.Enum;

namespace Script.UI.Notice
{
    public class NoticeUIManager : UIManagerSingleton<NoticeUIManager>
    {
        private UIPanel panel;
        private UILabel label;
        private GameObject Background;
        private string noticeMessage;
        private bool isBackground;
        private readonly float autoRemoveIdleTime = 2f;
        private readonly float autoRemoveTime = 1f;

        protected override void init()
        {
            panel = GetUIContainer.Get<UIPanel>("panel");
            label = GetUIContainer.Get<UILabel>("label");
            Background = GetUIContainer.Get<Transform>("Background").gameObject;
        }

        protected override void destroy()
        {
        }

        protected override void __setVisible(bool visible)
        {
        }

        public static void ShowNotice(string notice, bool background = true)
        {
            if (IsCreated)
            {
                Instance.showNotice(notice, background);
            }
            else
            {
                CreateUI((instance)=>{
                    instance.showNotice(notice, background);
                });
            }
        }

        public static void ShowNotice(E_LocalizeKey notice, bool background = true)
        {
            if (IsCreated)
            {
                Instance.showNotice(LocalUtil.ToText(notice), background);
            }
            else
            {
                CreateUI((instance) =>
                {
                    instance.showNotice(LocalUtil.ToText(notice), background);
                });
            }
        }

        private void showNotice(string notice, bool background)
        {
            noticeMessage = notice;
            isBackground = background;

            // Restarting by name means a notice that arrives during a fade replaces the old text
            // and starts again at full alpha with a fresh hold.
            StopCoroutine("autoRemoveMessage");
            StartCoroutine("autoRemoveMessage");
        }

        private IEnumerator autoRemoveMessage()
        {

            float deltaTime = 0f;
            float alpha = 1f;
            // Alpha is reset here because a restarted coroutine may begin while the panel is
            // partly faded.
            panel.alpha = alpha;

            Background.SetActive(isBackground);
            label.text = noticeMessage;

            yield return new WaitForSeconds(autoRemoveIdleTime);

            while (true)
            {
                // For example, 0.5 seconds into the fade gives alpha 1 - 0.5 / 1 = 0.5; the last
                // frame can overshoot past 1 second, so alpha is clamped at 0.
                alpha = 1f - deltaTime / autoRemoveTime;
                if (alpha < 0f)
                {
                    alpha = 0f;
                }

                panel.alpha = alpha;

                // The check comes after alpha is applied, so the panel is drawn fully transparent
                // before the loop breaks.
                if (deltaTime >= autoRemoveTime)
                {
                    break;
                }

                deltaTime += Time.deltaTime;

                yield return null;
            }

            // The whole notice is destroyed, so the next ShowNotice goes through CreateUI again.
            DestroyUI();
        }
    }
 }
