/*
 * Hosts the friend screen. It gets the tab and manage windows and relays tab changes to the manage
 * window's list type. FriendManager events become list refreshes, a character-info popup, or
 * notices. Subscriptions made in init are removed in destroy, each only when FriendManager exists
 * at that moment. IsClickAble is the shared flag that FriendManageBar rows check and clear before
 * a request, and set back on cancel or reply.
 */
using System;
using Script.Data;
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.CharacterInformation;
using Script.UI.MessageBox;
using Script.UI.Notice;

namespace Script.UI.Friend
{
    public class FriendUIManager : UIManagerSingleton<FriendUIManager>
    {
        private FriendTabWindow mFriendTabWindow;
        private FriendManageWindow mFriendManageWindow;
        /// <summary>
        /// Read and written by every FriendManageBar row.
        /// </summary>
        private Boolean isClickAble;

        public Boolean IsClickAble
        {
            get { return isClickAble; }
            set { isClickAble = value; }
        }

        protected override void init()
        {
            mFriendTabWindow = GetWindow<FriendTabWindow>();
            mFriendManageWindow = GetWindow<FriendManageWindow>();

            // Only subscribed in init when FriendManager exists; destroy removes the same handlers
            // under the same check.
            mFriendTabWindow.onChangeToggle += onChangeToggle;

            if (NonCreateSingleton<FriendManager>.IsInatance)
            {
                NonCreateSingleton<FriendManager>.Instance.onUpdateFriendList += onUpdateFriendList;
                NonCreateSingleton<FriendManager>.Instance.onShowFriendInfo += onShowFriendInfo;
                NonCreateSingleton<FriendManager>.Instance.onFriendRequest += onFriendRequest;
                NonCreateSingleton<FriendManager>.Instance.onFriendRequestProc += onFriendRequestProc;
                NonCreateSingleton<FriendManager>.Instance.onFriendDelete += onFriendDelete;
            }

            mFriendTabWindow.ShowWindow(true);
            mFriendManageWindow.ShowWindow(true);
        }

        protected override void destroy()
        {
            mFriendTabWindow.onChangeToggle -= onChangeToggle;

            if (NonCreateSingleton<FriendManager>.IsInatance)
            {
                NonCreateSingleton<FriendManager>.Instance.onUpdateFriendList -= onUpdateFriendList;
                NonCreateSingleton<FriendManager>.Instance.onShowFriendInfo -= onShowFriendInfo;
                NonCreateSingleton<FriendManager>.Instance.onFriendRequest -= onFriendRequest;
                NonCreateSingleton<FriendManager>.Instance.onFriendRequestProc -= onFriendRequestProc;
                NonCreateSingleton<FriendManager>.Instance.onFriendDelete -= onFriendDelete;
            }
        }

        protected override void __setVisible(Boolean visible)
        {
        }

        private void onChangeToggle(E_FriendListType listType)
        {
            // The manage window's mListType setter receives the newly selected tab's list type.
            mFriendManageWindow.mListType = listType;
        }

        private void onUpdateFriendList(Boolean hasNextPage)
        {
            // The page flag is set before UpdateData so the refresh already knows whether more
            // pages exist.
            mFriendManageWindow.SetHasNext(hasNextPage);
            mFriendManageWindow.UpdateData();
        }

        private void onShowFriendInfo(DCharBattleInfo info)
        {
            // A null battle info is logged and no info window opens.
            if (info == null)
            {
                Constants.LogError("DcharBattleInfo is null");
                return;
            }

            CharacterInformationUIManager.CreateUI(info);
        }

        private void onFriendRequest()
        {
            NoticeUIManager.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A585), true);
        }

        /// <summary>
        /// Accept and refuse replies show different notices, A586 and A587.
        /// </summary>
        private void onFriendRequestProc(bool isAccept)
        {
            if (isAccept)
                NoticeUIManager.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A586), true);
            else
                NoticeUIManager.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A587), true);
        }

        private void onFriendDelete()
        {
            NoticeUIManager.ShowNotice(LocalUtil.ToText(E_LocalizeKey.A588), true);
        }
    }
}
