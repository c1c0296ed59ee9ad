/*
 * Sets up the Line friend screen: init resets the friend list, fetches the list, invite and
 * ranking windows, and shows only the tab and list windows. All three windows route their Line
 * button to one handler, which asks for confirmation and then logs out through LoginManager.
 */
using UnityEngine;

using Sfs2X.Entities.Data;

using Script.Data.Enum;
using Script.UI;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.MessageBox;
using Script.Login.Line;
using Script.GameSystem;

namespace Script.UI.LineFriend
{
	public class LineFriendUIManager : UIManagerSingleton<LineFriendUIManager>
	{
		private LineFriendListWindow friendListWindow;
		public LineFriendListWindow FriendListWindow
		{
			get { return friendListWindow; }
			private set{ friendListWindow = value;}
		}

		private LineFriendInviteWindow friendInviteWindow;
		public LineFriendInviteWindow FriendInviteWindow
		{
			get { return friendInviteWindow; }
			private set{ friendInviteWindow = value;}
		}

		private LineFriendRankingWindow friendRankWindow;
		public LineFriendRankingWindow FriendRankWindow
		{
			get { return friendRankWindow; }
			private set{ friendRankWindow = value;}
		}

		protected override void init()
		{
			// Reset before the windows are fetched so they start from a cleared list.
			LineGameManager.Instance.ResetFriendList();
			
			FriendListWindow = GetWindow<LineFriendListWindow>();
			FriendInviteWindow = GetWindow<LineFriendInviteWindow>();
			FriendRankWindow = GetWindow<LineFriendRankingWindow>();

			// Invite and ranking windows are created here but not shown.
			GetWindow<LineFriendTabWindow>().ShowWindow(true);
			GetWindow<LineFriendListWindow>().ShowWindow(true);

			FriendListWindow.onClickedLine = onClickedLine;
			FriendInviteWindow.onClickedLine = onClickedLine;
			FriendRankWindow.onClickedLine = onClickedLine;
		}

		protected override void destroy()
		{
		}

		protected override void __setVisible (bool visible)
		{
		}

		private void onClickedLine()
		{
			string text = LocalUtil.ToText(E_LocalizeKey.A933);
			MessageBoxUIManager.ShowYesNo(text, logOut);
		}

		private void logOut()
		{
			// Logout is skipped when NetworkManager does not exist.
			if (NetworkManager.Instance == null)
				return;
            
            LoginManager.Instance.Logout();
		}
	}
}
