/*
 * This is the invite tab of the LINE friend UI. It lists LINE friends who are not yet game
 * friends, shows how many invites were sent, and fills four reward tiers from basis data. On the
 * first show it resets the manager's invite list and requests the invite count. The reply to that
 * request starts the first friend request, and the list's paging callback asks for more pages,
 * which are appended locally. Guests see only the guest panel and no requests are sent. Manager
 * events are subscribed in init and removed in destroy.
 */
using System.Collections.Generic;
using UnityEngine;
using Script.Data.Manager;
using Script.Login;
using Script.Login.Line;

namespace Script.UI.LineFriend
{
    public class LineFriendInviteWindow : Script.UI.Base.WindowObject
    {
        GameObject goLine;
        GameObject goGuest;
        
        UILabel labelLineInvite;
        UIButton btnLine;

        /// <summary>
        /// Drives the scrolling list; init wires its paging callback to getLineFriends.
        /// </summary>
        UIWrapContentTwoHelper<LineInviteBar, LineUserProfile> wrapContentHelper;

        UILabel labelInviteCount;

        List<LineInviteReward> rewardList = new List<LineInviteReward>();
        /// <summary>
        /// Collects every page received by appending. This class never clears it.
        /// </summary>
        List<LineUserProfile> friendList = new List<LineUserProfile>();

        /// <summary>
        /// The invite count shown in the description label. It is set from the server reply, then
        /// incremented locally after each invite.
        /// </summary>
        int line_invite_count;

        /// <summary>
        /// Stays true until the first friend page arrives. Until then, each show sends the initial
        /// requests, and the value is passed as SetData's second argument.
        /// </summary>
        bool isFirst = true;
        /// <summary>
        /// Makes sure the no-friends notice appears at most once for this window instance.
        /// </summary>
        bool isNoFriendMessage;

        public LineFriendInviteWindow()
        {
        }

        public System.Action onClickedLine { get; set; }

        protected override void init()
        {
            goLine = GetUIContainer.Get<Transform>("tf_Line").gameObject;
            goGuest = GetUIContainer.Get<Transform>("tf_Guest").gameObject;            
            labelLineInvite = GetUIContainer.Get<UILabel>("labelLineInvite");
            btnLine = GetUIContainer.Get<UIButton>("btnLine");

            wrapContentHelper = new UIWrapContentTwoHelper<LineInviteBar, LineUserProfile>(
                GetUIContainer.Get<UIWrapContentAdvancedTwo>("WrapContent"));

            labelInviteCount = GetUIContainer.Get<UILabel>("LabelDescription");

            rewardList.Add(GetUIContainer.Get<LineInviteReward>("Reward01"));
            rewardList.Add(GetUIContainer.Get<LineInviteReward>("Reward02"));
            rewardList.Add(GetUIContainer.Get<LineInviteReward>("Reward03"));
            rewardList.Add(GetUIContainer.Get<LineInviteReward>("Reward04"));

            DGiftObject gift;
            short inviteCount;
            // Tiers 1 to 4 fill Reward01 to Reward04 in order. A tier whose basis string has fewer
            // than five fields gets a null gift and a count of 0.
            for (int i = 0; i < 4; i++)
            {
                parseInviteReward(i + 1, out gift, out inviteCount);
                rewardList[i].SetData(gift, inviteCount);
            }

            wrapContentHelper.onUpdatePaging = getLineFriends;
            EventDelegate.Add(btnLine.onClick, onClickedBtnLine);
            Singleton<LineGameManager>.Instance.OnLineFriendsWithOutGameFriends += onLineFriendsWithOutGameFriends;
            Singleton<LineGameManager>.Instance.OnLineFriendInviteList += onLineFriendInviteList;
            Singleton<LineGameManager>.Instance.OnLineFriendInvite += onLineFriendInvite;
        }

        protected override void destroy()
        {
            Singleton<LineGameManager>.Instance.OnLineFriendsWithOutGameFriends -= onLineFriendsWithOutGameFriends;
            Singleton<LineGameManager>.Instance.OnLineFriendInviteList -= onLineFriendInviteList;
            Singleton<LineGameManager>.Instance.OnLineFriendInvite -= onLineFriendInvite;
        }

        protected override void overrideShowWindow(bool show)
        {
            if (show)
            {
                // Guest mode requires both a NetworkManager and LoginManager's guest flag. With no
                // NetworkManager, the LINE panel is shown.
                bool isGuest = NonCreateSingleton<NetworkManager>.Instance != null && 
                    NonCreateSingleton<LoginManager>.Instance.IsLineGuestMode;
                
                CustomUtils.SetActive(goGuest, isGuest);
                CustomUtils.SetActive(goLine, !isGuest);

                if (isGuest)
                    return;

                // Redraws the friends already fetched before any new request goes out.
                wrapContentHelper.SetData(friendList, true, false);

                // If the window is reopened before a friend page arrives, the reset and the count
                // request are sent again.
                if (isFirst)
                {
                    Singleton<LineGameManager>.Instance.ResetLineInviteList();
                    Singleton<LineGameManager>.Instance.SendLineFriendInviteList();
                    ADBrixManager.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.EnterFirstInviteFriends);
                }
            }
        }

        protected override void onLocalize()
        {
            labelInviteCount.text = LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A872, line_invite_count);
            wrapContentHelper.PagingLocalKey = Script.Data.Enum.E_LocalizeKey.A870;
            labelLineInvite.text = LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A932);
        }

        void onClickedBtnLine()
        {
            CustomUtils.Execute(onClickedLine);
        }

        void getLineFriends()
        {
            Singleton<LineGameManager>.Instance.GetLineFriendsWithOutGameFriends();
        }

        void onLineFriendsWithOutGameFriends(List<LineUserProfile> userProfileList)
        {
            friendList.AddRange(userProfileList);
            // isFirst is cleared only after this call, so true is passed only for the first page
            // received.
            wrapContentHelper.SetData(friendList, isFirst, false);
            isFirst = false;

            // The check uses the accumulated list, so the notice can appear only while no page so
            // far has held any friend.
            int user_count = friendList.Count;
            if (user_count == 0)
            {
                if (isNoFriendMessage)
                    return;
                isNoFriendMessage = true;
                LocalUtil.ShowNotice(Script.Data.Enum.E_LocalizeKey.A934);
            }
        }

        /// <summary>
        /// Splits basis entry seq on commas. Field 0 is the invite count, and fields 1 to 4 are
        /// parsed as byte, int, byte and short for DGiftObject. For example, "5,1,1001,0,10" gives
        /// count 5 and DGiftObject(false, 1, 1001, 0, 10). A non-numeric field makes Parse throw.
        /// </summary>
        void parseInviteReward(int seq, out DGiftObject gift, out short inviteCount)
        {
            gift = null;
            inviteCount = 0;

            string value = Script.Data.Enum.BasisType.LINE_FRIEND_INVITE_REWARD.GetString(seq);
            string[] data = value.Split(',');

            if (data.Length >= 5)
            {
                inviteCount = short.Parse(data[0]);
                gift = new DGiftObject(false, byte.Parse(data[1]),
                    int.Parse(data[2]), byte.Parse(data[3]), short.Parse(data[4]));
            }
        }

        void onLineFriendInviteList(int line_invite_count)
        {
            // Stores the server's count and rebuilds the labels, then requests the first friend
            // page. This is the step that starts friend loading after the first show.
            this.line_invite_count = line_invite_count;
            onLocalize();
            getLineFriends();
        }

        void onLineFriendInvite()
        {
            // Counts locally instead of asking the server again. The tracking event fires only
            // when the count reaches exactly 40.
            ++line_invite_count;
            onLocalize();
            if(line_invite_count == 40)
            {
                ADBrixManager.Instance.firstTimeExperience(ADBrixManager.ADBrixFirstTimeExperience.FriendsComplete40);
            }
            
        }
    }
}
