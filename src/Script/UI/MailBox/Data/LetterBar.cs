/*
 * A mailbox row that shows one character letter: sender name, content, profile image, attached
 * gift, a new mark for unread letters and the time left before expiry. SetData stores the letter
 * in letterData, hides the row when given null, and restarts the timeCheck coroutine, which
 * redraws the remaining time once a minute. The read, receive and delete buttons each play a click
 * sound and pass the letter's seq to MailManager; read also fills and opens the ReadWriteWindow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Script.Data.Enum;
using Script.GameSystem;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;
using UnityEngine;

namespace Script.UI.MailBox.Data
{
    public class LetterBar : BaseLocalizeLabel, IWrapContent<DCharLetter>
    {
        #region Field
        [SerializeField]
        private UIItem      item;
        [SerializeField]
        private UITexture     icon;
        [SerializeField]
        private GameObject  iconNew;
        [SerializeField]
        private UILabel     charName;
        [SerializeField]
        private UILabel     description;
        [SerializeField]
        private UILabel     remainTime;

        [SerializeField]
        private UIButton btnRead;
        [SerializeField]
        private UIButton btnRecive;
        [SerializeField]
        private UIButton btnDelete;
        #endregion

        #region Event
        protected override void Awake()
        {
            base.Awake();
            // Handlers are registered once, so each click reads letterData at that moment and acts
            // on whichever letter was set last.
            EventDelegate.Add(btnRecive.onClick, onClickRecive);
            EventDelegate.Add(btnRead.onClick, onClickRead);
            EventDelegate.Add(btnDelete.onClick, onClickDelete);
        }

        protected override void onLocalize()
        {
            btnRead.GetComponentInChildren<UILabel>().text = LocalUtil.ToText(E_LocalizeKey.A522);
            btnRecive.GetComponentInChildren<UILabel>().text = LocalUtil.ToText(E_LocalizeKey.A523);
        }

        void OnEnable()
        {
            // Unity stops coroutines when the object is disabled, so the timer loop is started
            // again on every enable.
            StartCoroutine("timeCheck");
        }
        #endregion

        #region Unity Function

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void SetData(DCharLetter data)
        {
            letterData = data;

            // A null letter hides the row; re-enabling it with a letter fires OnEnable before the
            // restart below.
            SetActive(letterData != null);

            if (letterData == null) return;

            // Restart the timer so the remaining time matches the new letter right away.
            StopCoroutine("timeCheck");
            // StartCoroutine cannot run on an inactive object, so an inactive row leaves the start
            // to OnEnable.
            if (gameObject.activeInHierarchy)
                StartCoroutine("timeCheck");

            // A placeholder image shows until the download replaces it.
            UICustomUtils.SetTexture(icon, "Public/Texture/Basic/JobIcon/No Image");
            Singleton<ImageDownloadManager>.Instance.ImageFromURL(data.ProfileURL, icon);

            description.text = letterData.content;
            charName.text = letterData.name;

            item.SetData(new DGiftObject(letterData.isSeal, letterData.gift_type, letterData.gift, letterData.gift_option, letterData.count));
            iconNew.SetActive(letterData.read == 0);

            // A gift of zero means no attachment, so the row offers delete instead of receive and
            // never shows both buttons.
            btnRecive.gameObject.SetActive(letterData.gift != 0);
            btnDelete.gameObject.SetActive(letterData.gift == 0);

            item.SetActive(letterData.gift != 0);
        }

        IEnumerator timeCheck()
        {
            string timeText = string.Empty;

            while (true)
            {
                // With no letter the loop just waits one frame and checks again.
                if (letterData == null)
                    yield return null;
                else
                {
                    TimeSpan time;
                    Constants.TimeStampLeftUtc(letterData.insert_dt, NetworkManager.Instance.DelayTime, out time, false, 10000, letterData.valid_hour);
                    // The largest nonzero unit wins: 1 day 5 hours shows the day text with 1, 0
                    // days 3 hours shows the hour text with 3, and anything under an hour shows
                    // minutes, including 0.
                    if (time.Days > 0)
                        timeText = LocalUtil.ToText(E_LocalizeKey.A1104, time.Days);
                    else if (time.Hours > 0)
                        timeText = LocalUtil.ToText(E_LocalizeKey.A1105, time.Hours);
                    else
                        timeText = LocalUtil.ToText(E_LocalizeKey.A1106, time.Minutes);

                    remainTime.text = timeText;
                    // Because the text refreshes only every 60 seconds, the minute count can lag
                    // by up to a minute.
                    yield return new WaitForSeconds(60);
                }
            }
        }
        #endregion
        #region Properties
        public DCharLetter letterData { get; set;}
        #endregion

        #region Methode

        void onClickRead()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);

            // The letter is marked read before the read window is filled and shown.
            NonCreateSingleton<MailManager>.Instance.ReadLetter(letterData.seq);

            UIManagerSingleton<MailBoxUIManager>.Instance.GetWindow<ReadWriteWindow>().SetData(ReadWriteWindow.LetterType.Read, null, letterData);

            UIManagerSingleton<MailBoxUIManager>.Instance.GetWindow<ReadWriteWindow>().ShowWindow();
        }

        void onClickRecive()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);

            NonCreateSingleton<MailManager>.Instance.GetMailItem(E_MailType.Letter, letterData.seq);
        }

        void onClickDelete()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);

            NonCreateSingleton<MailManager>.Instance.DeleteLetter(letterData.seq);
        }
        #endregion
    }
}
