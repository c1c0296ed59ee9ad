/*
 * Shows two friend lists, GM friends and the player's own friends, that are loaded page by page so
 * the player can pick a companion. The chosen entry is passed to onSelectedInfo when the window
 * closes. Each list type has a wrap-content helper for display and an AccFriendsInfo that collects
 * the pages received so far. When the window is shown, a list with no data asks FriendManager for
 * its current page. Replies arrive through the onUpdateAccFriends event, where they are appended
 * and redrawn. Scrolling a helper to its paging point requests the next page the same way.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.MailBox.Data;
using Script.GameSystem.Manager;
using Script.Data.Enum;

namespace Script.UI.WorldMap
{
	public class AccompanyWindow : WindowObject
	{
		public enum E_FriendAccType
		{
			GMFriends,
			MyFriends,
		}
		/// <summary>
		/// Paging state for one list type. Lists are kept across hide and show, so a reopened
		/// window redraws the pages it already has instead of requesting them again.
		/// </summary>
		class AccFriendsInfo
		{
			public List<DFriendAccInfo> InfoList { get; private set; }
			public byte Page { get; private set; }
			public bool IsSort { get; private set; }
			public bool HasNext { get; private set; }
			/// <summary>
			/// A null list means no reply has arrived yet, so the first page still has to be
			/// requested.
			/// </summary>
			public bool IsSendProtocol { get { return InfoList == null; } }

			public AccFriendsInfo()
			{
				Page = 1;
			}

			public void SetSort(bool isSort)
			{
				IsSort = isSort;
			}

			/// <summary>
			/// The first reply copies the list and later replies are appended. Page starts at 1 and
			/// moves on only when the server reports more. For example, a first reply with hasNext
			/// true sets Page to 2, so the next paging request asks for page 2. A reply with
			/// hasNext false leaves Page unchanged.
			/// </summary>
			public void SetData(List<DFriendAccInfo> list, bool hasNext)
			{
				if (InfoList == null)
					InfoList = new List<DFriendAccInfo>(list);
				else InfoList.AddRange(list);
				HasNext = hasNext;
				if (hasNext == true)
					++Page;
			}
		}

		private UIButton btnClose;
		private UIButtonHelper btnOK;
		private UILabel labelGMFriends;
		private UILabel labelMyFriends;
		private UIWrapContentAdvancedTwo contentGMFriends;
		private UIWrapContentAdvancedTwo contentMyFriends;
		private Dictionary<E_FriendAccType, UIWrapContentTwoHelper<SimpleFriendInfoBar, DFriendAccInfo>> accFriendsDic;
		private Dictionary<E_FriendAccType, AccFriendsInfo> accFriendsInfoDic;

		private DFriendAccInfo selectedInfo;

		// Property
		public Action<DFriendAccInfo> onSelectedInfo { get; set; }
		public DFriendAccInfo GetSelectedInfo { get { return selectedInfo; } }

		protected override void init()
		{
			btnClose = GetUIContainer.Get<UIButton>("btnClose");
			btnOK = GetUIContainer.Get<UIButtonHelper>("btnOK");
			labelGMFriends = GetUIContainer.Get<UILabel>("labelGMFriends");
			labelMyFriends = GetUIContainer.Get<UILabel>("labelMyFriends");
			contentGMFriends = GetUIContainer.Get<UIWrapContentAdvancedTwo>("contentGMFriends");
			contentMyFriends = GetUIContainer.Get<UIWrapContentAdvancedTwo>("contentMyFriends");

			EventDelegate.Add(btnClose.onClick, onClickedBtnClose);
			EventDelegate.Add(btnOK.onClick, onClickedBtnOK);

			// These sound handlers are added after the primary click handlers on the same buttons.
			EventDelegate.Add(btnClose.onClick, () => SoundManager.Instance.PlayEffect(Script.Data.Enum.E_SoundPath.BtnBack01));
			EventDelegate.Add(btnOK.onClick, () => SoundManager.Instance.PlayEffect(Script.Data.Enum.E_SoundPath.BtnSelect01));

			var helperGMFriends = new UIWrapContentTwoHelper<SimpleFriendInfoBar, DFriendAccInfo>(contentGMFriends);
			var helperMyFriends = new UIWrapContentTwoHelper<SimpleFriendInfoBar, DFriendAccInfo>(contentMyFriends);

			helperGMFriends.onUpdatePaging = () => sendProtocol(E_FriendAccType.GMFriends);
			helperMyFriends.onUpdatePaging = () => sendProtocol(E_FriendAccType.MyFriends);
			accFriendsDic = new Dictionary<E_FriendAccType, UIWrapContentTwoHelper<SimpleFriendInfoBar, DFriendAccInfo>>(2);
			accFriendsDic.Add(E_FriendAccType.GMFriends, helperGMFriends);
			accFriendsDic.Add(E_FriendAccType.MyFriends, helperMyFriends);

			accFriendsInfoDic = new Dictionary<E_FriendAccType, AccFriendsInfo>(2);
			accFriendsInfoDic.Add(E_FriendAccType.GMFriends, new AccFriendsInfo());
			accFriendsInfoDic.Add(E_FriendAccType.MyFriends, new AccFriendsInfo());

			// The subscription is made only if FriendManager already exists, and destroy removes
			// it under the same check.
			if (NonCreateSingleton<FriendManager>.IsInatance == true)
				NonCreateSingleton<FriendManager>.Instance.onUpdateAccFriends += onUpdateAccFriends;

			//Event
			foreach (var value in accFriendsDic.Values)
			{
				// Every item bar the helper owns reports its toggle to onSelectedAccToggle, so
				// selectedInfo tracks the last toggled entry in either list.
				foreach (var item in value.GetListT())
				{
					item.onSelectedAccToggle = onSelectedAccToggle;
				}
			}
		}

		protected override void destroy()
		{
			if (NonCreateSingleton<FriendManager>.IsInatance == true)
				NonCreateSingleton<FriendManager>.Instance.onUpdateAccFriends -= onUpdateAccFriends;
		}

		protected override void overrideShowWindow(bool show)
		{
			// RefreshWindow runs on both show and hide; data setup runs only on show.
			RefreshWindow();
			if (show == true)
			{
				initData();
				updateWindow(E_FriendAccType.GMFriends);
				updateWindow(E_FriendAccType.MyFriends);
			}
		}

		protected override void onLocalize()
		{
			labelMyFriends.text = LocalUtil.ToText(E_LocalizeKey.A877);
			labelGMFriends.text = LocalUtil.ToText(E_LocalizeKey.A878);
			btnOK.ButtonText = Script.Data.Enum.E_LocalizeKey.A879.ToText();

			foreach (var value in accFriendsDic.Values)
				value.PagingLocalKey = Script.Data.Enum.E_LocalizeKey.A870;
		}

		//========================================================
		// Methods
		//========================================================
		private void onClickedBtnClose()
		{
			// Clearing the selection first means the shared OK path reports null to onSelectedInfo
			// and then hides the window.
			selectedInfo = null;
			onClickedBtnOK();
		}

		private void onClickedBtnOK()
		{
			CustomUtils.Execute(onSelectedInfo, selectedInfo);
			ShowWindow(false);
		}

		private void sendProtocol(E_FriendAccType accType)
		{
			if (NonCreateSingleton<FriendManager>.Instance == null)
				return;
			var data = getAccFriendsInfo(accType);
			if (data == null)
				return;
			// data.Page is the page after the last one that reported more data, so repeated paging
			// walks forward through the server list.
			NonCreateSingleton<FriendManager>.Instance.SendFriendGMAccompanyList(accType, data.Page);
		}

		private void onUpdateAccFriends(E_FriendAccType accType, List<DFriendAccInfo> list, bool hasNext)
		{
			var data = getAccFriendsInfo(accType);
			if (data == null)
				return;
			data.SetData(list, hasNext);
			updateWindow(accType);
		}
		private void initData()
		{
			// Re-enables sorting on each show, so the first redraw after opening is sorted.
			foreach (var var in accFriendsInfoDic.Values)
			{
				var.SetSort(true);
			}
		}
		private void updateWindow(E_FriendAccType accType)
		{
			var data = getAccFriendsInfo(accType);
			if (data == null)
				return;
			// With no data yet, a request is sent and the helper is still given the current, null,
			// list. The reply calls this method again with real data.
			if (data.IsSendProtocol == true)
				sendProtocol(accType);
			var helper = accFriendsDic.ContainsKey(accType) == false ? null : accFriendsDic[accType];
			if (helper == null)
				return;
			helper.SetData(data.InfoList, data.IsSort, data.HasNext);
			// Once real data has been drawn, sorting is switched off, so later pages are appended
			// without reordering what is already shown.
			if (data.IsSendProtocol == false)
				data.SetSort(false);
		}
		private AccFriendsInfo getAccFriendsInfo(E_FriendAccType accType)
		{
			return accFriendsInfoDic.ContainsKey(accType) == false ? null : accFriendsInfoDic[accType];
		}

		// Events
		private void onSelectedAccToggle(DFriendAccInfo info)
		{
			selectedInfo = info;
		}
	}
}
