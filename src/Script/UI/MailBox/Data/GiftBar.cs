/*
 * Shows one mail gift as a list row and keeps its remaining-time label current. SetData stores the
 * gift and hides the row for null; otherwise it fills the item icon and description. The receive
 * button claims the stored gift through MailManager by its sequence number, and a named coroutine
 * refreshes the time once a minute.
 */
using Script.Data.Enum;
using System;
using System.Collections;
using System.Collections.Generic;
using Script.GameSystem.Manager;
using Script.UI.Common;
using UnityEngine;

namespace Script.UI.MailBox.Data
{
    public class GiftBar : BaseLocalizeLabel, IWrapContent<DUserMailGift>
    {
        [SerializeField] private UIItem item;
        [SerializeField] private GameObject iconNew;
        [SerializeField] private UILabel description;
        [SerializeField] private UILabel remainTime;
        [SerializeField] private UIButton btnRecive;

        private DUserMailGift giftInfo;

        private void Start()
        {
            // Registered once; the handler reads giftInfo at click time, so it claims whichever
            // gift SetData stored last.
            EventDelegate.Add(btnRecive.onClick, () =>
            {
                MailManager.Instance.GetMailItem(E_MailType.Gift, giftInfo.GetSeq());
                SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
            });
        }

        private void OnEnable()
        {
            // Started by name so SetData can stop this same coroutine with StopCoroutine(string)
            // before restarting it.
            StartCoroutine("timeCheck");
        }

        protected override void onLocalize()
        {
            // btn
            btnRecive.GetComponentInChildren<UILabel>().text = LocalUtil.ToText(E_LocalizeKey.A344);
        }


        public void SetActive(bool _active)
        {
            gameObject.SetActive(_active);
        }

        public void SetData(DUserMailGift _giftInfo)
        {
            giftInfo = _giftInfo;
            // A null gift hides the row and leaves giftInfo null, which the timer loop waits out
            // frame by frame.
            SetActive(_giftInfo != null);

            if (_giftInfo == null)
                return;

            item.SetData(new DGiftObject(false, _giftInfo.gift_type, _giftInfo.gift, _giftInfo.gift_option,
                _giftInfo.count));

            iconNew.SetActive(false);
            description.text = _giftInfo.contents;

            TimeSpan startRecordDate;
            Constants.TimeStampLeftUtc(_giftInfo.update_dt,
                NonCreateSingleton<NetworkManager>.Instance.DelayTime,
                out startRecordDate);

            // Unity cannot start a coroutine on an inactive object, so a hidden row restarts it
            // from OnEnable instead.
            if (gameObject.activeInHierarchy)
            {
                StopCoroutine("timeCheck");
                StartCoroutine("timeCheck");
            }
        }

        private IEnumerator timeCheck()
        {
            string timeStr = string.Empty;
            while (true)
            {
                if (giftInfo == null)
                {
                    yield return null;
                    continue;
                }

                TimeSpan time;
                Constants.TimeStampLeftUtc(giftInfo.update_dt, NonCreateSingleton<NetworkManager>.Instance.DelayTime, out time, false, 10000L, 336);
                // Only the largest nonzero unit is shown: 1 day 5 hours gives the day text with 1,
                // 0 days 3 hours gives the hour text with 3.
                if (time.Days > 0)
                {
                    timeStr = LocalUtil.ToText(E_LocalizeKey.A1104, time.Days);
                }
                else if (time.Hours > 0)
                {
                    timeStr = LocalUtil.ToText(E_LocalizeKey.A1105, time.Hours);
                }
                else
                {
                    timeStr = LocalUtil.ToText(E_LocalizeKey.A1106, time.Minutes);
                }

                remainTime.text = timeStr; 
                // Minutes are the finest unit shown, so one refresh a minute is enough.
                yield return new WaitForSeconds(60);
            }
        }
    }
}
