/*
 * Shows the player's friends in a paged list so they can be invited to a party, keeping one
 * InviteInfo per friend across pages and refreshes. InitData resets the friend manager's list,
 * raises the sort flag and requests the first page. Each reply arrives through onUpdateFriendList,
 * which merges the friends into the cached list and hands the whole list to the wrap-content
 * helper. Scrolling to further pages requests more through the same sendFriendList path. Invite
 * clicks on each bar go straight to PartyWindow.SetInvite.
 */
using Sfs2X.Entities;
using System.Collections.Generic;
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Common;
using Script.UI.Base;

namespace Script.UI.WorldMap
{
    public class PartyInviteWindow : WindowObject
    {
        private UIWrapContentAdvancedTwo        wrapContent      = null;
        private UIWrapContentTwoHelper<PartyInviteFriendInfoBar, InviteInfo> wrapContentHelper = null;
        /// <summary>
        /// Cache that outlives pages and reopenings; only InitInviteInfo empties it.
        /// </summary>
        private List<InviteInfo>                friendInfoList   = new List<InviteInfo>();

        /// <summary>
        /// Set by InitData and passed to the helper only on the next list update, then cleared, so
        /// later pages are sent unsorted.
        /// </summary>
        private bool isSort = false;
        private bool hasNextPage = false;

        //==============================================================================
        //===== WindowObject
        //==============================================================================

        protected override void init()
        {
            EventDelegate.Add(this.GetUIContainer.Get<UIButton>("BtnClose").onClick, this.onClickedClose);

            this.wrapContent = this.GetUIContainer.Get<UIWrapContentAdvancedTwo>("WrapContent");
            this.wrapContentHelper = UIWrapContentTwoHelper<PartyInviteFriendInfoBar, InviteInfo>.NewInstance(this.wrapContent);
            // Paging requests reuse the same send path as the first request, so every page comes
            // back through onUpdateFriendList.
            this.wrapContentHelper.onUpdatePaging = this.sendFriendList;

            List<PartyInviteFriendInfoBar> list = this.wrapContentHelper.GetListT();
            foreach( PartyInviteFriendInfoBar bar in  list)
            {
                // The bar pool comes from the helper and is wired once here, so PartyWindow must
                // already exist when this window initialises.
                bar.OnInvite += UIManagerSingleton<WorldMapUIManager>.Instance.GetWindow<PartyWindow>().SetInvite;
            }

            // Without a FriendManager at init, no list updates ever reach this window.
            if (FriendManager.IsInatance == true)
            {
                FriendManager.Instance.onUpdateFriendList += onUpdateFriendList;
            }
        }

        protected override void destroy()
        {
            if (FriendManager.IsInatance == true)
            {
                FriendManager.Instance.onUpdateFriendList -= onUpdateFriendList;
            }
        }

        protected override void overrideShowWindow(bool show)
        {
            if (true == show)
            {
                // Reopening redraws from the cached list without making a new request.
                this.wrapContentHelper.SetData(this.friendInfoList, this.isSort, this.hasNextPage);
            }
        }

        public void InitData()
        {
            this.initFriend();
            // Reset must come before the send so the reply starts from an empty manager list.
            this.sendFriendList();
        }

        protected override void onLocalize()
        {
            this.wrapContentHelper.PagingLocalKey = E_LocalizeKey.A870;
        }

        //==============================================================================
        //===== Custom Function
        //==============================================================================

        public void InitInviteInfo()
        {
            this.friendInfoList.Clear();

        }

        public InviteInfo GetInviteInfo(DFriendInfo friend)
        {
            // Looks friends up by name, while onUpdateFriendList matches by fcid; a friend not
            // found gets a new entry with IsInvite false.
            InviteInfo retVal = this.friendInfoList.Find(a => { return a.FriendInfo.name == friend.name; });
            if (null == retVal)
            {
                retVal = new InviteInfo(friend, false);
                this.friendInfoList.Add(retVal);
            }

            return retVal;
        }

        private void onClickedClose()
        {
            this.ShowWindow(false);
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnBack01);
        }

        //==============================================================================
        //===== Handler
        //==============================================================================
        private void onUpdateFriendList(bool hasNextPage)
        {
            // Stored before the null check so a later show still passes the latest paging flag.
            this.hasNextPage = hasNextPage;

            if (null == FriendManager.Instance)
            {
                return;
            }

            List<DFriendInfo> friendList = FriendManager.Instance.GetFriendList(E_FriendListType.MyFriend);
            int friendCount = null == friendList ? 0 : friendList.Count;

            InviteInfo friendInfo;
            for (int i = 0; i < friendCount; i++)
            {
                // Existing entries keep their IsInvite state and only take the fresh friend data,
                // so a page refresh does not lose invites already made.
                friendInfo = this.friendInfoList.Find(a => { return a.FriendInfo.fcid == friendList[i].fcid; });
                if (null == friendInfo)
                {
                    friendInfo = new InviteInfo(friendList[i], false);
                    this.friendInfoList.Add(friendInfo);
                }
                else
                {
                    friendInfo.FriendInfo = friendList[i];
                }

                // A friend already in the multi-dungeon character data is shown as invited;
                // nothing here sets IsInvite back to false.
                if(MultiDungeonManager.Instance.MultiCharDatas.ContainsKey(friendInfo.FriendInfo.fcid) == true)
                {
                    friendInfo.IsInvite = true;
                }
            }

            this.wrapContentHelper.SetData(this.friendInfoList, this.isSort, this.hasNextPage);
            // Cleared after the first SetData, so with InitData then two page replies, only the
            // first reply is passed isSort true.
            this.isSort = false;
        }

        private void sendFriendList()
        {
            if (null == FriendManager.Instance)
            {
                return;
            }

            FriendManager.Instance.SendFriendList(E_FriendListType.MyFriend);
        }

        private void initFriend()
        {
            this.isSort = true;
            if (true == FriendManager.IsInatance)
            {
                FriendManager.Instance.ResetFriendList(E_FriendListType.MyFriend);
            }

        }
    }
}
