/*
 * This is the ranking tab of the LINE friend UI. It requests LINE friends in ranking order and
 * shows them in a paged scroll list, with the total friend count and the player's own rank. Each
 * show redraws the cached reply and sends a request only until the first reply arrives; later
 * pages come from the list's paging callback. Guests see only the guest panel. The reply handler
 * is subscribed in init and removed in destroy.
 */
using System.Collections.Generic;
using UnityEngine;
using Script.Data.Manager;
using Script.Login;
using Script.Login.Line;
using Script.Data.Enum;

namespace Script.UI.LineFriend
{
    public class LineFriendRankingWindow : Script.UI.Base.WindowObject
    {
        GameObject goLine;
        GameObject goGuest;
        
        UILabel labelLineInvite;
        UIButton btnLine;

        UILabel labelFriendList;
        UILabel labelMyRank;

        UIWrapContentTwoHelper<LineRankingBar, DLineFriendInfo> wrapContentHelper;

        int totalFriendCount;
        /// <summary>
        /// The player's rank from the latest reply, shown in labelMyRank through A883.
        /// </summary>
        int myRank;
        bool hasNextPage;

        List<DLineFriendInfo> friendInfoList = new List<DLineFriendInfo>();

        bool isFirst = true;

        public LineFriendRankingWindow()
        {
        }

        public System.Action onClickedLine { get; set; }

        protected override void init()
        {
            goLine = GetUIContainer.Get<Transform>("tf_Line").gameObject;
            goGuest = GetUIContainer.Get<Transform>("tf_Guest").gameObject;            
            labelLineInvite = GetUIContainer.Get<UILabel>("labelLineInvite");
            btnLine = GetUIContainer.Get<UIButton>("btnLine");
            labelFriendList = GetUIContainer.Get<UILabel>("LabelFriendCount");
            labelMyRank = GetUIContainer.Get<UILabel>("LabelMyRank");

            wrapContentHelper = new UIWrapContentTwoHelper<LineRankingBar, DLineFriendInfo>(
                GetUIContainer.Get<UIWrapContentAdvancedTwo>("WrapContent"));

            wrapContentHelper.onUpdatePaging = getLineFriends;
            EventDelegate.Add(btnLine.onClick, onClickedBtnLine);
            Singleton<LineGameManager>.Instance.OnDSLineFriendListByRanking += onDSLineFriendListByRanking;
        }

        protected override void destroy()
        {
            Singleton<LineGameManager>.Instance.OnDSLineFriendListByRanking -= onDSLineFriendListByRanking;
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

                // Redraws the cached reply before any request is sent.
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
            labelMyRank.text = LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A883, myRank);
            wrapContentHelper.PagingLocalKey = Script.Data.Enum.E_LocalizeKey.A870;
            labelLineInvite.text = LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A931);
        }

        void onClickedBtnLine()
        {
            CustomUtils.Execute(onClickedLine);
        }

        void getLineFriends()
        {
            // Sends the same request as the list tab but with the LineRanking type. Its reply
            // arrives on OnDSLineFriendListByRanking instead.
            Singleton<LineGameManager>.Instance.SendLineFriendList(LineGameManager.E_DSLineFriendType.LineRanking);
        }

        /// <summary>
        /// Stores the list, the paging flag and the rank. The labels, including the rank text, are
        /// rebuilt here only when the total count changes, and otherwise on the next localization.
        /// </summary>
        void onDSLineFriendListByRanking(List<DLineFriendInfo> friendInfoList, bool hasNextPage, int totalFriendCount, int myRank)
        {
            this.friendInfoList = friendInfoList;
            this.hasNextPage = hasNextPage;
            this.myRank = myRank;

            wrapContentHelper.SetData(this.friendInfoList, isFirst, hasNextPage);

            if (this.totalFriendCount != totalFriendCount)
            {
                this.totalFriendCount = totalFriendCount;
                onLocalize();
            }

            // From now on, showing the window no longer sends a request by itself.
            isFirst = false;
        }
    }
}
