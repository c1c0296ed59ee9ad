/*
 * Shows the player's friend list in a paged scroll list and owns a user popup that starts hidden.
 * SendFriendList resets both the friend manager's list and the local rows, then requests a page;
 * the list's paging callback requests further pages. Each FriendManager reply raises
 * onUpdateFriendList, which merges friends into userList by fcid and redraws. Sorting happens only
 * on the first redraw after a reset.
 */
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;
using System.Collections.Generic;

namespace Script.UI.Chat
{
    public class ChatFriendWindow : WindowObject
    {
        /// <summary>
        /// Row data: a friend's info plus a flag that is set when the friend appears among the
        /// multi-dungeon characters.
        /// </summary>
        public class ChatUserData
        {
            public DFriendInfo UserInfo;

            public bool isChecked;
            public ChatUserData(DFriendInfo info, bool isChecked = false)
            {
                this.UserInfo = info;
                this.isChecked = isChecked;
            }
        }

        private ChatUserPopup chatUserPopup;
        public ChatUserPopup ChatUserPopup
        {
	        get { return this.chatUserPopup; }
        }

        private UIWrapContentTwoHelper<ChatUserBar, ChatUserData> content;
        private UIToggleHelper toggleFriend;
        private UIToggleHelper toggleGuildMember;

        /// <summary>
        /// Rows accumulate across pages and are cleared only by initData.
        /// </summary>
        private List<ChatUserData> userList = new List<ChatUserData>();
        /// <summary>
        /// initData sets this and the next SetData clears it, so only the first redraw after a
        /// reset is sorted.
        /// </summary>
        private bool isSort;

        protected override void init()
        {
	        this.content = UIWrapContentTwoHelper<ChatUserBar, ChatUserData>.NewInstance(this.GetUIContainer.Get<UIWrapContentAdvancedTwo>("UserListWrapContent"));
	        this.chatUserPopup = this.GetUIContainer.Get<ChatUserPopup>("UserPopup");
	        this.ChatUserPopup.Hide();

	        this.toggleFriend = this.GetUIContainer.Get<UIToggleHelper>("ToggleFriend");
	        this.toggleGuildMember = this.GetUIContainer.Get<UIToggleHelper>("ToggleGuildMember");

	        EventDelegate.Add(toggleFriend.onChange, onChangeToggleFriend);
	        EventDelegate.Add(toggleGuildMember.onChange, onChangeToggleGuildMember);

	        // Paging requests another page without a reset, so replies add to the existing rows.
	        this.content.onUpdatePaging = this.sendFriendList;

	        if (NonCreateSingleton<FriendManager>.IsInatance)
	        {
		        NonCreateSingleton<FriendManager>.Instance.onUpdateFriendList += this.onUpdateFriendList;
	        }
        }

        protected override void destroy()
        {
	        if (NonCreateSingleton<FriendManager>.IsInatance)
	        {
		        NonCreateSingleton<FriendManager>.Instance.onUpdateFriendList -= this.onUpdateFriendList;
	        }
        }

        protected override void overrideShowWindow(bool show) { }

        protected override void onLocalize()
        {
	        this.content.PagingLocalKey = E_LocalizeKey.A870;
	        this.toggleFriend.DefaultText = LocalUtil.ToText(E_LocalizeKey.A602);
	        this.toggleGuildMember.DefaultText = LocalUtil.ToText(E_LocalizeKey.A603);
        }

        private void onChangeToggleGuildMember()
        {
        }

        private void onChangeToggleFriend()
        {
        }

        private void onUpdateFriendList(bool hasNextPage)
        {
	        if (NonCreateSingleton<FriendManager>.Instance == null)
	        {
		        return;
	        }

	        List<DFriendInfo> infoList = NonCreateSingleton<FriendManager>.Instance.GetFriendList(E_FriendListType.MyFriend);

	        // A null list counts as zero friends and simply redraws the current rows.
	        int count = infoList?.Count ?? 0;

	        ChatUserData chatUserData;
	        for (int i = 0; i < count; i++)
	        {
		        // Matching by fcid keeps one row per friend. For a friend already listed, only the
		        // info is replaced and isChecked is kept.
		        chatUserData = this.userList.Find(a => a.UserInfo.fcid == infoList[i].fcid);

		        if (chatUserData == null)
		        {
			        chatUserData = new ChatUserData(infoList[i]);
			        this.userList.Add(chatUserData);
		        }
		        else
		        {
			        chatUserData.UserInfo = infoList[i];
		        }

		        // isChecked is only ever set to true here, so a row stays checked until initData
		        // rebuilds the rows.
		        if (NonCreateSingleton<MultiDungeonManager>.Instance.MultiCharDatas.ContainsKey(chatUserData.UserInfo.fcid))
		        {
			        chatUserData.isChecked = true;
		        }
	        }

	        this.content.SetData(this.userList, this.isSort, hasNextPage);
	        this.isSort = false;
        }

        private void initData()
        {
	        this.isSort = true;

	        if (NonCreateSingleton<FriendManager>.IsInatance)
	        {
		        NonCreateSingleton<FriendManager>.Instance.ResetFriendList(E_FriendListType.MyFriend);
	        }

	        // The manager's list is reset and the rows cleared before a request, so the next reply
	        // does not merge with stale entries.
	        this.userList.Clear();
        }

        private void sendFriendList()
        {
	        if (NonCreateSingleton<FriendManager>.Instance == null)
	        {
		        return;
	        }

	        NonCreateSingleton<FriendManager>.Instance.SendFriendList(E_FriendListType.MyFriend);
        }

        /// <summary>
        /// initData must run before the request, so the reply arrives with empty rows and sorting
        /// enabled.
        /// </summary>
        public void SendFriendList()
        {
	        this.initData();
	        this.sendFriendList();
        }
    }
}
