/*
 * Drives the four friend-list tabs. Each toggle that turns on raises onChangeToggle with its list
 * type, and the MyFriend and Request tabs also clear their notification bit and hide their
 * new-badge. Badges are set from PushNotification's char-notice flags when the window opens and
 * again whenever the notification source raises OnUpdateNotice.
 */
using System;
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Common;
using UnityEngine;

namespace Script.UI.Friend
{
    public class FriendTabWindow : Base.WindowObject
    {
        private FriendManageWindow manageWindow;
        private UIToggleHelper togMyFriend;
        private UIToggleHelper togRequest;
        private UIToggleHelper togRecommand;
        private UIToggleHelper togSearch;
        private GameObject goIconListNew;
        private GameObject goIconRequestNew;


        /// <summary>
        /// Raised with the newly chosen list type; the bars in FriendManageWindow subscribe to it.
        /// </summary>
        public Action<E_FriendListType> onChangeToggle;


        protected override void init ()
        {
            manageWindow = Script.UI.Base.UIManagerSingleton<FriendUIManager>.Instance.GetWindow<FriendManageWindow> ();
            togMyFriend = GetUIContainer.Get<UIToggleHelper> ("ToggleMyFriend");
            togRequest = GetUIContainer.Get<UIToggleHelper> ("ToggleRequest");
            togRecommand = GetUIContainer.Get<UIToggleHelper> ("ToggleRecommand");
            togSearch = GetUIContainer.Get<UIToggleHelper> ("ToggleSearch");
            goIconListNew = GetUIContainer.Get<Transform> ("IconListNew").gameObject;
            goIconRequestNew = GetUIContainer.Get<Transform> ("IconRequestNew").gameObject;

            EventDelegate.Add (togMyFriend.onChange, () => { actionTabMode (E_FriendListType.MyFriend); });
            EventDelegate.Add (togRequest.onChange, () => { actionTabMode (E_FriendListType.Request); });
            EventDelegate.Add (togRecommand.onChange, () => { actionTabMode (E_FriendListType.Recommand); });
            EventDelegate.Add (togSearch.onChange, () => { actionTabMode (E_FriendListType.Search); });

            // Paired with the removal in destroy, so the notification source stops calling into
            // this window once it is destroyed.
            if (PushNotification.Instance != null) {
                PushNotification.Instance.OnUpdateNotice += UpdateIconNew;
            }
        }

        protected override void destroy ()
        {
            if (PushNotification.Instance != null) {
                PushNotification.Instance.OnUpdateNotice -= UpdateIconNew;
            }
        }

        protected override void overrideShowWindow (bool show)
        {
            if (show) {
                UpdateIconNew (PushNotification.Instance.UserNotice, PushNotification.Instance.CharNotice);
            }
        }

        protected override void onLocalize ()
        {
            togMyFriend.LocalKey = E_LocalizeKey.A449;
            togRequest.LocalKey = E_LocalizeKey.A450;
            togRecommand.LocalKey = E_LocalizeKey.A451;
            togSearch.LocalKey = E_LocalizeKey.A442;
        }

        /// <summary>
        /// Each badge shows only when its own bit is set in charNotice; other bits do not affect
        /// these two badges.
        /// </summary>
        public void UpdateIconNew (PushNotification.E_UserNoice userNotice, PushNotification.E_CharNotice charNotice)
        {
            goIconListNew.SetActive ((charNotice & PushNotification.E_CharNotice.FriendList) > 0);
            goIconRequestNew.SetActive ((charNotice & PushNotification.E_CharNotice.FriendRequest) > 0);
        }

        private void actionTabMode (E_FriendListType listType)
        {
            // A toggle change fires for the toggle switching off as well as the one switching on,
            // and only the one that is now on acts.
            if (UIToggle.current.value) {
                CustomUtils.Execute (onChangeToggle, listType);
                switch (listType) {
                case E_FriendListType.MyFriend:
                    // Clears only the FriendList bit and leaves the other notice flags as they
                    // are, e.g. FriendList|FriendRequest becomes FriendRequest.
                    PushNotification.Instance.CharNotice &= ~PushNotification.E_CharNotice.FriendList;
                    goIconListNew.SetActive (false);
                    break;
                case E_FriendListType.Request:
                    PushNotification.Instance.CharNotice &= ~PushNotification.E_CharNotice.FriendRequest;
                    goIconRequestNew.SetActive (false);
                    break;
                default:
                    break;
                }
            }
        }
    }
}
