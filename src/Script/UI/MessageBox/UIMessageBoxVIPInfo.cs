/*
 * Shows the player's VIP level and progress toward the next level, and marks whether VIP
 * experience can be earned right now. SetActive shows the panel at full scale or flattens it,
 * restarts the checkTime coroutine, and redraws the level label and slider fill. If VIPManager is
 * missing, level and experience read as 0; if VIPDataManager is missing, there is no max level.
 * While checkTime runs, it polls once a second and keeps the on sprite and an opaque fill, then
 * switches to the off look when the loop ends.
 */
using UnityEngine;
using System.Collections;
using System;

using TimeSpan = System.TimeSpan;
using Script.GameSystem.Manager;
using Script.Data.Enum;
using Script.Data.Manager;

namespace Script.UI.MessageBox
{
    public class UIMessageBoxVIPInfo : FindComponent
    {
        private Transform myTransform;

        [SerializeField]
        UILabel labelVIP;
        [SerializeField]
        UISprite vipOnOff;
        [SerializeField]
        UIButton btnHelp;

        [SerializeField]
        UISlider slider;

        private void Awake()
        {

            myTransform = transform;

            EventDelegate.Add(btnHelp.onClick,  onClickedBtnHelp);
        }

        private void onClickedBtnHelp()
        {
            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
            }
            MessageBoxUIManager.ShowOK(LocalUtil.ToText(E_LocalizeKey.A1096));
        }

        public void SetActive(bool isActive)
        {
            // The coroutine is stopped by name before any restart, so repeated SetActive calls
            // never leave two checkTime loops running.
            StopCoroutine("checkTime");

            if (isActive)
            {
                myTransform.localScale = Vector3.one;
                StartCoroutine("checkTime");
            }
            else
            {
                // A zero Y scale hides the panel without deactivating it, and the label and slider
                // below are still redrawn.
                myTransform.localScale = new Vector3(1f, 0f, 1f);
            }

            //VIP정보를 그린다.
            int vipLevel = (VIPManager.Instance == null ? 0 : VIPManager.Instance.VIPLevel);
            // int.MaxValue means that, without data, the level never equals the max, so the
            // experience ratio is used instead.
            int vipMaxLevel = (VIPDataManager.Instance == null ? int.MaxValue : VIPDataManager.Instance.VIPMaxLevel);

            labelVIP.text = "VIP " + vipLevel;

            float fillRate;
            if (vipLevel == vipMaxLevel)
            {
                fillRate = 1f;
            }
            else
            {
                float exp = (VIPManager.Instance == null ? 0 : VIPManager.Instance.VIPExp);
                int needExp = (VIPManager.Instance == null ? 0 : VIPManager.Instance.NeedExp);

                // For example, exp 30 and needExp 120 give a fill of 0.25; needExp 0 gives 0
                // rather than an infinite or NaN fill.
                fillRate = needExp == 0 ? 0f : (float)exp / (float)needExp;
            }

            slider.value = fillRate;
        }

        private IEnumerator checkTime()
        {
            long remainTime = VIPManager.Instance == null ? 0 : VIPManager.Instance.ExpGetAbleTime;
            WaitForSeconds ws = new WaitForSeconds(1);

            TimeSpan timeSpan;

            const long useLessTime = 10000;
            // Each pass reapplies the on look and waits one second; once TimeStampLeftUtc returns
            // false, the loop exits and the off look below is applied.
            while (Constants.TimeStampLeftUtc(remainTime, 0, out timeSpan, false, useLessTime))
            {
                vipOnOff.spriteName = "vip_on";
                slider.foregroundWidget.alpha = 1f;
                yield return ws;
            }

            vipOnOff.spriteName = "vip_off";
            // A quarter alpha dims the fill bar while experience cannot be earned.
            slider.foregroundWidget.alpha = 0.25f;
        }

        public override void Find()
        {
            FindComponentUtil.FindField<UILabel>(this);
            FindComponentUtil.FindField<UISprite>(this);
            FindComponentUtil.FindField<UIButton>(this);

            FindComponentUtil.FindField<UISlider>(this);
        }
    }
}
