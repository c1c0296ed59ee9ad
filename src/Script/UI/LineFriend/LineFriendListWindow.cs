/*
 * This is the friend-list tab of the LINE friend UI. It requests the player's LINE friends through
 * LineGameManager and shows each reply in a paged scroll list, along with the total friend count.
 * Each show first redraws the cached reply. It sends a request only until the first reply arrives;
 * after that, further pages come from the list's paging callback. Guests see only the guest panel.
 * The reply handler is subscribed in init and removed in destroy.
 */
using System.Collections.Generic;
using UnityEngine;
using Script.Data.Manager;
using Script.Login;
using Script.Login.Line;
using Script.Data.Enum;

namespace Script.UI.LineFriend
{
    public class LineFriendListWindow : Script.UI.Base.WindowObject
    {
        GameObject goLine;
        GameObject goGuest;
        
        UILabel labelLineInvite;
        UIButton btnLine;

        UILabel labelFriendList;

        UIWrapContentTwoHelper<LineFriendBar, DLineFriendInfo> wrapContentHelper;

        int totalFriendCount;
        /// <summary>
        /// The next-page flag from the latest reply, handed to the list so it can offer more pages.
        /// </summary>
        bool hasNextPage;

        /// <summary>
        /// Each reply replaces this list outright rather than appending to it.
        /// </summary>
        List<DLineFriendInfo> friendInfoList = new List<DLineFriendInfo>();

        bool isFirst = true;

        public LineFriendListWindow()
        {
        }

        public System.Action onClickedLine { get; set; }

        protected override void init()
        {
            goLine = GetUIContainer.Get<Transform>("tf_Line").gameObject;
            goGuest = GetUIContainer.Get<Transform>("tf_Guest").gameObject;            
            labelLineInvite = GetUIContainer.Get<UILabel>("labelLineInvite");
            btnLine = GetUIContainer.Get<UIButton>("btnLine");
            labelFriendList = GetUIContainer.Get<UILabel>("LabelDescription");

            wrapContentHelper = new UIWrapContentTwoHelper<LineFriendBar, DLineFriendInfo>(
                GetUIContainer.Get<UIWrapContentAdvancedTwo>("WrapContent"));

            wrapContentHelper.onUpdatePaging = getLineFriends;
            EventDelegate.Add(btnLine.onClick, onClickedBtnLine);
            Singleton<LineGameManager>.Instance.OnDSLineFriendList += onDSLineFriendList;
        }

        protected override void destroy()
        {
            Singleton<LineGameManager>.Instance.OnDSLineFriendList -= onDSLineFriendList;
        }

        protected override void overrideShowWindow(bool show)
        {
            if (show)
            {
                bool isGuest = NonCreateSingleton<NetworkManager>.Instance != null && 
                    NonCreateSingleton<LoginManager>.Instance.IsLineGuestMode;
                
                CustomUtils.SetActive(goGuest, isGuest);
                CustomUtils.SetActive(goLine, !isGuest);

                if (isGuest)
                    return;

                // Shows the cached data right away, so the list has content while any request is
                // pending.
                wrapContentHelper.SetData(friendInfoList, true, hasNextPage);

                if (isFirst)
                {
                    getLineFriends();
                }
            }
        }

        protected override void onLocalize()
        {
            labelFriendList.text = LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A882, totalFriendCount);
            wrapContentHelper.PagingLocalKey = Script.Data.Enum.E_LocalizeKey.A870;
            labelLineInvite.text = LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A931);
        }

        void onClickedBtnLine()
        {
            CustomUtils.Execute(onClickedLine);
        }

        void getLineFriends()
        {
            Singleton<LineGameManager>.Instance.SendLineFriendList(LineGameManager.E_DSLineFriendType.LineFriend);
        }

        /// <summary>
        /// Takes the manager's list object as its own. The labels are rebuilt only when the total
        /// differs from the stored one, so a reply with the same total leaves the text as it is.
        /// </summary>
        void onDSLineFriendList(List<DLineFriendInfo> friendInfoList, bool hasNextPage, int totalFriendCount)
        {
            this.friendInfoList = friendInfoList;
            this.hasNextPage = hasNextPage;
            wrapContentHelper.SetData(this.friendInfoList, isFirst, hasNextPage);

            if (this.totalFriendCount != totalFriendCount)
            {
                this.totalFriendCount = totalFriendCount;
                onLocalize();
            }

            // After the first reply, showing the window no longer sends a request by itself.
            isFirst = false;
        }
    }
}
