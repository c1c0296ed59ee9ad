/*
 * Keeps a client-side cache of two mail lists, gifts and letters, each in its own MailData, and
 * keeps it in step with the server through request and response pairs on Protocol channels. Public
 * methods build an SFSObject and send it. The matching handler, registered in Awake and removed in
 * OnDestroy, updates the cached list and then pushes a copy to the mailbox window through
 * SetContent when that UI exists. Requests that target one letter store its seq in
 * LetterData.SendLetterSeq because their handlers read it back from there rather than from the
 * response: 0 means every letter and -1 means none pending.
 */
using static Protocol;
using Script.Data.Enum;
using Script.Data.Manager;
using Script.UI.Base;
using Script.UI.MailBox;
using Script.UI.MailBox.Data;
using Script.UI.MessageBox;
using Script.UI.TouchNotice;
using Sfs2X.Entities.Data;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Script.GameSystem.Manager
{
    public class MailManager : NonCreateSingleton<MailManager>
    {
        /// <summary>
        /// 우편 데이터 클래스
        /// </summary>
        public class MailData
        {
            /// <summary>
            /// Fixed at construction and compared against the requested type in GetMailData and
            /// SetContent, so each instance answers for exactly one mail type.
            /// </summary>
            public readonly E_MailType MailType;

            public MailData(E_MailType _mailType)
            {
                MailType = _mailType;
                LoadedPageSize = 0;
                IsInit = false;
                IsRead = false;
            }

            public List<IDMail> MailList = new List<IDMail>();

            /// <summary>
            /// Number of list pages requested so far; UpdateMailList increments it before sending,
            /// so the first request asks for page 1.
            /// </summary>
            public short LoadedPageSize
            { get; set; }

            /// <summary>
            /// False until the first list response after creation or a page reset; that response is
            /// shown with sorting on, and later pages are shown with sorting off.
            /// </summary>
            public bool IsInit
            { get; set; }

            /// <summary>
            /// Set by DeleteMail. It tells the next UpdateMailList to clear the list and re-request
            /// every page from 1, after which it is cleared again.
            /// </summary>
            public bool IsRead
            { get; set; }

            /// <summary>
            /// Seq of the letter a pending request targets, read back by the letter handlers:
            /// positive for one letter, 0 for all letters, -1 after a handler has consumed it.
            /// </summary>
            public int SendLetterSeq
            { get; set; }

            public void SortMail()
            {
                // Null entries are removed first, one FindIndex pass per null, so the comparers
                // below receive no null entry.
                while (true)
                {
                    int nullIndex = -1;
                    nullIndex = MailList.FindIndex(mail => mail == null);
                    if (nullIndex == -1)
                    {
                        break;
                    }

                    MailList.RemoveAt(nullIndex);
                }

                switch (MailType)
                {
                    case E_MailType.Gift:
                        // Gifts are ordered newest receive date first.
                        MailList.Sort((a, b) => b.GetReceiveDate().CompareTo(a.GetReceiveDate()));
                        break;

                    case E_MailType.Letter:
                        // Letters with a gift come first, then the lower read value, then the
                        // newest. Example: A (gift 0, read 0) and B (gift 3, read 1) put B first;
                        // with equal gift flags, read 0 goes before read 1.
                        MailList.Sort((a, b) =>
                        {
                            DCharLetter letterA = a as DCharLetter;
                            DCharLetter letterB = b as DCharLetter;

                            bool aHasGift = letterA.gift > 0;
                            bool bHasGift = letterB.gift > 0;

                            int compare = bHasGift.CompareTo(aHasGift);
                            compare = compare == 0 ? letterA.read.CompareTo(letterB.read) : compare;
                            compare = compare == 0 ? letterB.GetReceiveDate().CompareTo(letterA.GetReceiveDate()) : compare;

                            return compare;
                        });
                        break;
                }
            }

            public void DeleteMail(int seq)
            {
                // A null entry counts as seq 0 in the match. If nothing matches, Find returns null
                // and Remove then takes out the first null entry, if there is one.
                MailList.Remove(MailList.Find(mail =>
                {
                    int mailSeq = 0;
                    if (mail != null)
                    {
                        mailSeq = mail.GetSeq();
                    }

                    return seq == mailSeq;
                }));

                // Marks the list stale, so the next UpdateMailList rebuilds it from page 1 instead
                // of fetching only the next page.
                IsRead = true;
            }
        }

        /// <summary>
        /// One cache per type, created with the manager; GetMailData chooses between them.
        /// </summary>
        private MailData GiftData = new MailData(E_MailType.Gift);
        private MailData LetterData = new MailData(E_MailType.Letter);

        #region unity methods

        // ReSharper disable once UnusedMember.Local
        private void Awake()
        {
            // Handlers stay registered for the manager's lifetime.
            addEvent();
        }

        // ReSharper disable once UnusedMember.Local
        private void OnDestroy()
        {
            // Removes the same method delegates that addEvent registered, so a destroyed manager
            // no longer receives responses.
            removeEvent();
        }

        #endregion

        #region protocol methods

        private void addEvent()
        {
            // Each request channel pairs with one handler below; removeEvent must name the same
            // methods for the removal to match.
            MAIL_LIST.AddEvent(onResponseMailList);
            MAIL_GET.AddEvent(onResponeMailGet);
            MAIL_GET_ALL.AddEvent(onResponeMailGetAll);
            LETTER_LIST.AddEvent(onResponeLetterList);
            LETTER_GIFT_GET.AddEvent(onResponeLetterItemGet);
            LETTER_READ.AddEvent(onResponeReadLetter);
            LETTER_DELETE.AddEvent(onResponeDeleteLetter);
            LETTER_SEND.AddEvent(onResponeSendLetter);
        }

        private void removeEvent()
        {
            MAIL_LIST.RemoveEvent(onResponseMailList);
            MAIL_GET.RemoveEvent(onResponeMailGet);
            MAIL_GET_ALL.RemoveEvent(onResponeMailGetAll);
            LETTER_LIST.RemoveEvent(onResponeLetterList);
            LETTER_GIFT_GET.RemoveEvent(onResponeLetterItemGet);
            LETTER_READ.RemoveEvent(onResponeReadLetter);
            LETTER_DELETE.RemoveEvent(onResponeDeleteLetter);
            LETTER_SEND.RemoveEvent(onResponeSendLetter);
        }

        #endregion

        #region local methods

        /// <summary>
        /// 데이터 설정
        /// </summary>
        /// <param name="_mailType"></param>
        /// <param name="_sort"></param>
        /// <param name="hasNextPage"></param>
        private void SetContent(E_MailType _mailType, bool _sort = true, bool hasNextPage = false)
        {
            // Builds a typed copy of the cached list, with entries cast using as, and hands it to
            // the matching window's wrapContentHelper. When MailBoxUIManager is not created, the
            // cache still holds the data but nothing is shown.
            if (_mailType == GiftData.MailType)
            {
                if (MailBoxUIManager.IsCreated)
                {
                    var mailList = new List<DUserMailGift>();
                    foreach (var mail in GiftData.MailList)
                    {
                        mailList.Add(mail as DUserMailGift);
                    }

                    MailBoxUIManager.Instance.GetWindow<GiftListWindow>().wrapContentHelper.SetData(mailList, _sort, hasNextPage);
                }
            }
            else if (_mailType == LetterData.MailType)
            {
                if (MailBoxUIManager.IsCreated)
                {
                    var mailList = new List<DCharLetter>();
                    foreach (var mail in LetterData.MailList)
                    {
                        mailList.Add(mail as DCharLetter);
                    }

                    MailBoxUIManager.Instance.GetWindow<LetterListWindow>().wrapContentHelper.SetData(mailList,  _sort, hasNextPage);
                }
            }
        }

        /// <summary>
        /// Returns null for any type other than Gift or Letter. The public methods dereference the
        /// result, so they accept only those two types.
        /// </summary>
        private MailData GetMailData(E_MailType mailType)
        {
            if (mailType == GiftData.MailType)
            {
                return GiftData;
            }

            if (mailType == LetterData.MailType)
            {
                return LetterData;
            }

            return null;
        }
        #endregion

        #region public methods
        /// <summary>
        /// 우편 갯수
        /// </summary>
        /// <param name="_mailType"></param>
        /// <returns></returns>
        public int MailCount(E_MailType _mailType)
        {
            var mailData = GetMailData(_mailType);
            // Counts only the entries cached from pages loaded so far.
            return mailData.MailList.Count;
        }

        /// <summary>
        /// 우편 목록 요청
        /// </summary>
        /// <param name="_mailType"></param>
        /// <param name="_resetPage"></param>
        public void UpdateMailList(E_MailType _mailType, bool _resetPage = false)
        {
            var mailData = GetMailData(_mailType);
            // A reset empties the cache and the page count and clears IsInit, so the next response
            // is shown sorted as a fresh list.
            if (_resetPage)
            {
                mailData.IsInit = false;
                mailData.MailList.Clear();
                mailData.LoadedPageSize = 0;
            }

            // After a deletion the cached pages are dropped, because the loop below fetches all of
            // them again.
            if (mailData.IsRead)
            {
                mailData.MailList.Clear();
            }

            // Example: with 2 pages loaded and IsRead false, the count becomes 3 and the loop
            // sends page 3 only. With IsRead true it sends pages 1, 2 and 3, so the list is
            // rebuilt one page further than before. After a reset the count goes from 0 to 1 and
            // page 1 is sent.
            mailData.LoadedPageSize += 1;

            int forCount = 0;
            if (mailData.IsRead)
            {
                forCount = 1;
            }
            else
            {
                forCount = mailData.LoadedPageSize;
            }

            // Sends one request per page; each response is appended to the cache in its handler.
            for (int i = forCount; i <= mailData.LoadedPageSize; i++)
            {
                SFSObject data = SFSObject.NewInstance();
                switch (mailData.MailType)
                {
                    case E_MailType.Gift:
                        data.PutShort("1", (short)i);
                        MAIL_LIST.Send(data);
                        break;

                    case E_MailType.Letter:
                        data.PutShort("1", (short)i);
                        LETTER_LIST.Send(data);
                        break;
                }
            }

            // Cleared only after the requests are sent, so later calls go back to fetching one new
            // page at a time.
            mailData.IsRead = false;
        }

        /// <summary>
        /// 우편 아이템 수령
        /// </summary>
        /// <param name="_mailType"></param>
        /// <param name="_seq"></param>
        public void GetMailItem(E_MailType _mailType, int _seq)
        {
            var mailData = GetMailData(_mailType);
            var data = SFSObject.NewInstance();
            // Gift responses carry the seq back under key "1". Letter responses do not, so the
            // letter seq is stored for onResponeLetterItemGet.
            switch (mailData.MailType)
            {
                case E_MailType.Gift:
                    data.PutInt("1", _seq);
                    MAIL_GET.Send(data);
                    break;

                case E_MailType.Letter:
                    data.PutInt("1", _seq);
                    mailData.SendLetterSeq = _seq;
                    LETTER_GIFT_GET.Send(data);
                    break;
            }
        }

        /// <summary>
        /// 우편 아이템 모두 수령
        /// </summary>
        /// <param name="_mailType"></param>
        public void GetMailItemAll(E_MailType _mailType)
        {
            var mailData = GetMailData(_mailType);
            var data = SFSObject.NewInstance();
            switch (mailData.MailType)
            {
                case E_MailType.Gift:
                    MAIL_GET_ALL.Send(data);
                    break;

                // Letters reuse LETTER_GIFT_GET with seq 0. Storing 0 makes the handler reload the
                // whole letter list instead of patching one entry.
                case E_MailType.Letter:
                    data.PutInt("1", 0);
                    mailData.SendLetterSeq = 0;
                    LETTER_GIFT_GET.Send(data);
                    break;
            }
        }

        /// <summary>
        /// 우편 읽기
        /// </summary>
        /// <param name="_seq"></param>
        public void ReadLetter(int _seq)
        {
            // Only one pending letter seq is kept. A second read, delete or gift request sent
            // before this response arrives replaces it, and the handler then acts on the later
            // seq.
            LetterData.SendLetterSeq = _seq;

            var data = SFSObject.NewInstance();
            data.PutInt("1", _seq);
            LETTER_READ.Send(data);
        }

        /// <summary>
        /// 우편 삭제
        /// </summary>
        /// <param name="_seq"></param>
        public void DeleteLetter(int _seq)
        {
            // A seq of 0 here makes onResponeDeleteLetter reload the whole list rather than remove
            // one entry.
            LetterData.SendLetterSeq = _seq;

            var data = SFSObject.NewInstance();
            data.PutInt("1", _seq);
            LETTER_DELETE.Send(data);
        }

        /// <summary>
        /// 친구 메일 보내기
        /// </summary>
        /// <param name="_fuid"></param>
        /// <param name="_fcid"></param>
        /// <param name="_comments"></param>
        public void SendLetter(int _fuid, int _fcid, string _comments)
        {
            // Key "1" carries _fuid, "2" carries _fcid and "3" carries the text; a successful
            // response changes no cached state.
            var data = SFSObject.NewInstance();
            data.PutInt("1", _fuid);
            data.PutInt("2", _fcid);
            data.PutUtfString("3", _comments);
            LETTER_SEND.Send(data);
        }
        #endregion

        #region 프로토콜 메소드

        // 우편 목록
        private void onResponseMailList(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                var mailData = GetMailData(E_MailType.Gift);
                if (sfsObject.ContainsKey("1"))
                {
                    // Appends this page to the gift cache. Entries with gift_type 1 have their
                    // gift value collected and passed to ItemDataManager.ReadItemList, which is
                    // called even with an empty list whenever key "1" is present.
                    var refreshIncandescentList = new List<int>();
                    var dataArray = sfsObject.GetSFSArray("1");
                    for (int i = 0; i < dataArray.Count; i++)
                    {
                        var data = new DUserMailGift(dataArray.GetSFSObject(i));
                        if (data.gift_type == 1)
                        {
                            refreshIncandescentList.Add(data.gift);
                        }

                        mailData.MailList.Add(data);
                    }

                    ItemDataManager.Instance.ReadItemList(refreshIncandescentList);
                }

                // Key "2" is read even when key "1" is absent; a byte of 1 tells the window that
                // another page exists.
                bool hasNextPage = sfsObject.GetByte("2") == 1;

                // The whole cache is re-sorted after every page, so entries from different pages
                // interleave by date.
                mailData.SortMail();
                if (mailData.IsInit == false)
                {
                    mailData.IsInit = true;

                    SetContent(E_MailType.Gift, true, hasNextPage);
                }
                else
                {
                    SetContent(E_MailType.Gift, false, hasNextPage);
                }
            }
            else
            {
                MessageBoxUIManager.ShowOK(rCode.Message);
            }
        }

        // 우편 받기
        private void onResponeMailGet(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                var seq = sfsObject.GetInt("1");
                // The CharUpdateData instance is not kept, so only what its constructor does with
                // the object under key "2" has any effect.
                new CharUpdateData(sfsObject.GetSFSObject("2"));

                var giftListArray = sfsObject.GetSFSArray("3");
                var giftList = new List<DGiftObject>(giftListArray.Count);
                for (int i = 0; i < giftListArray.Count; i++)
                {
                    giftList.Add(new DGiftObject(giftListArray.GetSFSObject(i)));
                }

                TouchNoticeUIManager.ShowImageNotice(giftList);

                // The seq from the response, not a stored one, picks the entry to remove.
                // DeleteMail also marks the cache stale for the next UpdateMailList.
                GetMailData(E_MailType.Gift).DeleteMail(seq);

                SetContent(E_MailType.Gift, false);
            }
            else
            {
                MessageBoxUIManager.ShowOK(rCode.Message);
            }
        }

        // 우편 모두 받기
        private void onResponeMailGetAll(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                // Without key "1", a localized text notice is shown instead of a character update.
                if (sfsObject.ContainsKey("1"))
                {
                    new CharUpdateData(sfsObject.GetSFSObject("1"));
                }
                else
                {
                    TouchNoticeUIManager.ShowDescriptionNotice(LocalUtil.ToText(E_LocalizeKey.A1012));
                }

                if (sfsObject.ContainsKey("2"))
                {
                    var giftListArray = sfsObject.GetSFSArray("2");
                    var giftList = new List<DGiftObject>(giftListArray.Count);
                    for (int i = 0; i < giftListArray.Count; i++)
                    {
                        giftList.Add(new DGiftObject(giftListArray.GetSFSObject(i)));
                    }

                    TouchNoticeUIManager.ShowImageNotice(giftList);
                }

                // Collecting all gifts invalidates the cached pages, so the list restarts from
                // page 1 with IsInit cleared.
                UpdateMailList(E_MailType.Gift, true);
            }
            else
            {
                MessageBoxUIManager.ShowOK(rCode.Message);
            }
        }

        // 편지 목록
        private void onResponeLetterList(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                // Unlike the gift handler, this handler sorts the letter list only when the
                // response carries entries under key "1".
                if (sfsObject.ContainsKey("1"))
                {
                    var refreshIncandescentList = new List<int>();
                    var dataArray = sfsObject.GetSFSArray("1");
                    for (int i = 0; i < dataArray.Count; i++)
                    {
                        var data = new DCharLetter(dataArray.GetSFSObject(i));
                        if (data.gift_type == 1)
                        {
                            refreshIncandescentList.Add(data.gift);
                        }

                        LetterData.MailList.Add(data);
                    }

                    ItemDataManager.Instance.ReadItemList(refreshIncandescentList);
                    LetterData.SortMail();
                }

                bool hasNextPage = sfsObject.GetByte("2") == 1;

                if (LetterData.IsInit == false)
                {
                    LetterData.IsInit = true;

                    // The first page is shown with sorting enabled and passes the server's
                    // next-page flag.
                    SetContent(LetterData.MailType, true, hasNextPage);
                }
                else
                {
                    SetContent(LetterData.MailType, false, hasNextPage);
                }
            }
            else
            {
                MessageBoxUIManager.ShowOK(rCode.Message);
            }
        }

        // 편지 아이템 받기
        private void onResponeLetterItemGet(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                if (sfsObject.ContainsKey("1"))
                {
                    var charUpdateData = new CharUpdateData(sfsObject.GetSFSObject("1"));
                }

                if (sfsObject.ContainsKey("2"))
                {
                    var giftListArray = sfsObject.GetSFSArray("2");
                    var giftList = new List<DGiftObject>(giftListArray.Count);
                    for (int i = 0; i < giftListArray.Count; i++)
                    {
                        giftList.Add(new DGiftObject(giftListArray.GetSFSObject(i)));
                    }

                    TouchNoticeUIManager.ShowImageNotice(giftList);
                }

                // The seq stored by GetMailItem or GetMailItemAll decides the update. A value of 0
                // reloads the list from page 1, a positive seq patches that one letter, and a
                // negative value leaves the cache untouched.
                var seq = LetterData.SendLetterSeq;

                if (seq == 0)
                {
                    UpdateMailList(LetterData.MailType, true);

                    LetterData.SendLetterSeq = -1;
                }
                else if (seq > 0)
                {
                    var data = LetterData.MailList.Find(mail => mail.GetSeq() == seq) as DCharLetter;
                    // Setting gift to 0 moves the letter behind letters that still have gifts on
                    // the next sort. Setting read to 1 also orders it after letters with read 0
                    // that share its gift flag.
                    data.read = 1;
                    data.gift = 0;

                    LetterData.SendLetterSeq = -1;

                    SetContent(LetterData.MailType, false);
                }
            }
            else
            {
                MessageBoxUIManager.ShowOK(rCode.Message);
            }
        }

        // 편지 읽음 처리
        private void onResponeReadLetter(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                var seq = LetterData.SendLetterSeq;
                // The letter is found by the stored seq, because this handler does not read a seq
                // from the response.
                var data = LetterData.MailList.Find(letter => letter.GetSeq() == seq) as DCharLetter;
                data.read = 1;

                LetterData.SendLetterSeq = -1;

                SetContent(LetterData.MailType, false);
            }
            else
            {
                MessageBoxUIManager.ShowOK(rCode.Message);
            }
        }

        // 편지 삭제
        private void onResponeDeleteLetter(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                var seq = LetterData.SendLetterSeq;
                // A value of 0 reloads from page 1. A positive seq removes just that entry, which
                // also marks LetterData stale through DeleteMail.
                if (seq == 0)
                {
                    UpdateMailList(LetterData.MailType, true);

                    LetterData.SendLetterSeq = -1;
                }
                else if (seq > 0)
                {
                    LetterData.DeleteMail(seq);

                    LetterData.SendLetterSeq = -1;

                    SetContent(LetterData.MailType, false);
                }
            }
            else
            {
                MessageBoxUIManager.ShowOK(rCode.Message);
            }
        }

        // 편지 보내기
        private void onResponeSendLetter(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            // Success needs no local change, because the sent letter is not added to either cache.
            if (isSuccess)
            {
            }
            else
            {
                MessageBoxUIManager.ShowOK(rCode.Message);
            }
        }

        #endregion
    }
}
