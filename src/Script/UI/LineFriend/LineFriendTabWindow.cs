/*
 * The tab bar of the LINE friend UI. It maps the tabs onto the list, rank and invite windows held
 * by LineFriendUIManager. A tab change shows that tab's window, hides the other two, and hides the
 * buddy point display while the invite tab is active.
 */
using UnityEngine;
using Script.UI.LineFriend.Data;
using Script.UI.Common;

namespace Script.UI.LineFriend
{
    public class LineFriendTabWindow : Script.UI.Base.WindowObject
    {
        TabHelper<E_LineFriendTab> tabHelper;
        GameObject goBuddy;

        public LineFriendTabWindow()
        {

        }

        protected override void init()
        {
            tabHelper = new Script.UI.Common.TabHelper<E_LineFriendTab>(GetUIContainer.Get<Transform>("Tab").gameObject);
            // Collects the toggle children under Tab before any toggle is fetched by tab in
            // onLocalize.
            tabHelper.FindChildsInToggleHelper();

            goBuddy = GetUIContainer.Get<Transform>("BuddyPoint").gameObject;
            tabHelper.onChangedTab += onChangeTab;
        }

        protected override void destroy()
        {
        }

        protected override void overrideShowWindow(bool show)
        {
        }

        protected override void onLocalize()
        {
            tabHelper.GetToggle(E_LineFriendTab.FriendList).DefaultText = LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A449);
            tabHelper.GetToggle(E_LineFriendTab.Rank).DefaultText = LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A884);
            tabHelper.GetToggle(E_LineFriendTab.Invite).DefaultText = LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A873);
        }

        void onChangeTab(E_LineFriendTab tab)
        {
            // Acts only when the reported tab matches the helper's selected tab. Each window is
            // then shown only when the tab is its own.
            if (tab == tabHelper.SelectedTab)
            {
                LineFriendUIManager.Instance.FriendListWindow.ShowWindow(tab == E_LineFriendTab.FriendList);
                LineFriendUIManager.Instance.FriendRankWindow.ShowWindow(tab == E_LineFriendTab.Rank);
                LineFriendUIManager.Instance.FriendInviteWindow.ShowWindow(tab == E_LineFriendTab.Invite);
                goBuddy.SetActive(!(tab == E_LineFriendTab.Invite));
            }
        }
    }
}
