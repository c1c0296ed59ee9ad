using UnityEngine;

using Script.Data.Enum;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.Community.Data;
using Script.UI.Friend;
using Script.UI.LineFriend;

namespace Script.UI.Community
{
	/// <summary>
	/// The friends screen of the town: a tab for friends in the game and one for friends of the
	/// sign-in service, each opening its own friend screen beneath this one.
	/// </summary>
	public class CommunityUIManager : UIManagerSingleton<CommunityUIManager>
	{
		private TabHelper<E_TabType> tabHelper;

		protected override void init()
		{
			UIButton btnClose = GetUIContainer.Get<UIButton>("BtnClose");
			if (btnClose != null)
			{
				EventDelegate.Add(btnClose.onClick, () =>
				{
					SoundManager.Instance.PlayEffect(E_SoundPath.BtnBack01);
					DestroyUI();
				});
			}

			Transform tab = GetUIContainer.Get<Transform>("Tab");
			if (tab != null)
			{
				tabHelper = new TabHelper<E_TabType>(tab.gameObject);
				tabHelper.FindChildsInToggleHelper();
				tabHelper.onChangedTab += showTab;
			}

			showTab(E_TabType.GameFriend);
			if (tabHelper != null)
				tabHelper.SelectTab(E_TabType.GameFriend);
		}

		/// <summary>
		/// The friend screens opened from here close with it.
		/// </summary>
		protected override void destroy()
		{
			UIManagerSingleton<FriendUIManager>.DestroyUI();
			UIManagerSingleton<LineFriendUIManager>.DestroyUI();
		}

		protected override void __setVisible(bool visible)
		{
		}

		private void showTab(E_TabType tab)
		{
			if (tab == E_TabType.GameFriend)
			{
				UIManagerSingleton<LineFriendUIManager>.DestroyUI();
				if (!UIManagerSingleton<FriendUIManager>.IsCreated)
					UIManagerSingleton<FriendUIManager>.CreateUI();
			}
			else
			{
				UIManagerSingleton<FriendUIManager>.DestroyUI();
				if (!UIManagerSingleton<LineFriendUIManager>.IsCreated)
					UIManagerSingleton<LineFriendUIManager>.CreateUI();
			}
		}
	}
}
