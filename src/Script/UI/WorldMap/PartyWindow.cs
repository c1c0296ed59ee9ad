using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities.Data;

using Script.Data.Enum;
using Script.UI.Base;
using Script.UI.MessageBox;

namespace Script.UI.WorldMap
{
	/// <summary>
	/// The raid party: one slot per member. The leader sits in the first slot and fills the empty
	/// ones by inviting friends; a player who joined a room sees the members the server sent.
	/// </summary>
	public class PartyWindow : WindowObject
	{
		private readonly List<PartyMemberInfoBar> memberBarList = new List<PartyMemberInfoBar>();
		private readonly Dictionary<int, InviteInfo> inviteDic = new Dictionary<int, InviteInfo>();
		/// <summary>Friends who came into the leader's room, by their place.</summary>
		private readonly Dictionary<int, DCharBattleInfo> joinedDic = new Dictionary<int, DCharBattleInfo>();

		private UILabel labelTitle;

		/// <summary>
		/// Members of a joined room in slot order, this player included; null for the leader's own
		/// party.
		/// </summary>
		private List<DCharBattleInfo> roomMemberList;
		private int myIndex;
		private int inviteIndex = -1;

		/// <summary>
		/// Number of places in a party.
		/// </summary>
		public int MaxMemberCount
		{
			get { return memberBarList.Count; }
		}

		protected override void init()
		{
			labelTitle = GetUIContainer.Get<UILabel>("LabelTitle");

			Transform memberRoot = GetUIContainer.Get<Transform>("Members");
			if (memberRoot != null)
			{
				for (int i = 0; i < memberRoot.childCount; i++)
				{
					PartyMemberInfoBar bar = memberRoot.GetChild(i).GetComponent<PartyMemberInfoBar>();
					if (bar != null)
						memberBarList.Add(bar);
				}
			}

			for (int i = 0; i < memberBarList.Count; i++)
			{
				memberBarList[i].SetIndex(i);
				memberBarList[i].OnInvite += onInvite;
				memberBarList[i].OnInviteCancel += InviteRemove;
			}
			MultiDungeonManager.Instance.OnInDungeonUserEvent += onInDungeonUser;
			MultiDungeonManager.Instance.OnDungeonInviteRejectEvent += onInviteReject;
		}

		protected override void destroy()
		{
			if (MultiDungeonManager.Instance != null)
			{
				MultiDungeonManager.Instance.OnInDungeonUserEvent -= onInDungeonUser;
				MultiDungeonManager.Instance.OnDungeonInviteRejectEvent -= onInviteReject;
			}
		}

		protected override void overrideShowWindow(bool show)
		{
			if (show)
			{
				UIManagerSingleton<WorldMapUIManager>.Instance.GetWindow<WorldMapTitleWindow>().TitleName = WorldMapTitleWindow.Title.Raid;
				updateSlots();
			}
			else
			{
				// Closing the party ends the pending invites and forgets a joined room.
				inviteDic.Clear();
				joinedDic.Clear();
				roomMemberList = null;
				myIndex = 0;
				inviteIndex = -1;
				for (int i = 0; i < memberBarList.Count; i++)
					memberBarList[i].SetIndex(i);
			}
		}

		protected override void onLocalize()
		{
			UICustomUtils.SetText(labelTitle, LocalUtil.ToText(E_LocalizeKey.A458));
		}

		/// <summary>
		/// A room joined through an invite: the other members in slot order and this player's own
		/// slot.
		/// </summary>
		public void SetRoomData(List<DCharBattleInfo> otherMembers, int myIndex)
		{
			this.myIndex = myIndex;
			roomMemberList = new List<DCharBattleInfo>();

			int other = 0;
			int count = (otherMembers != null ? otherMembers.Count : 0) + 1;
			for (int i = 0; i < count; i++)
			{
				if (i == myIndex)
					roomMemberList.Add(DCharBattleInfo.NewInstanceWithMyChar());
				else
					roomMemberList.Add(otherMembers[other++]);
			}

			if (IsShow)
				updateSlots();
		}

		/// <summary>
		/// A friend picked in the invite list takes the slot whose invite button was pressed, and
		/// the invitation goes to the server.
		/// </summary>
		public void SetInvite(InviteInfo info)
		{
			if (info == null || info.FriendInfo == null)
				return;

			int index = inviteIndex >= 0 ? inviteIndex : findEmptySlot();
			inviteIndex = -1;
			if (index < 0 || index >= memberBarList.Count)
			{
				LocalUtil.ShowNotice(E_LocalizeKey.A601);
				return;
			}

			// The leader's room has to exist before anyone can be invited into it.
			PartyQuickButtonWindow quickWindow = UIManagerSingleton<WorldMapUIManager>.Instance.GetWindow<PartyQuickButtonWindow>();
			if (quickWindow != null && !quickWindow.CreateRoom())
				return;

			info.IsInvite = true;
			inviteDic[index] = info;
			memberBarList[index].SetInviteData(info);

			SFSObject obj = SFSObject.NewInstance();
			obj.PutInt("1", info.FriendInfo.fuid);
			obj.PutInt("2", info.FriendInfo.fcid);
			Protocol.REQUEST_DUNGEON_DAILY_FRIEND.Send(obj, onResponseInvite);

			UIManagerSingleton<WorldMapUIManager>.Instance.GetWindow<PartyInviteWindow>().ShowWindow(false);
		}

		/// <summary>
		/// Drops the pending invite of a slot and tells the server.
		/// </summary>
		public void InviteRemove(int index)
		{
			InviteInfo info;
			if (!inviteDic.TryGetValue(index, out info))
				return;

			inviteDic.Remove(index);
			info.IsInvite = false;

			if (index >= 0 && index < memberBarList.Count)
				memberBarList[index].SetEmptySlot();

			SFSObject obj = SFSObject.NewInstance();
			obj.PutInt("1", info.FriendInfo.fcid);
			Protocol.REQUEST_DUNGEON_DAILY_FRIEND_CANCEL.Send(obj, (Protocol.OnSFSEvent)null);
		}

		private void onInvite(int index)
		{
			inviteIndex = index;

			PartyInviteWindow inviteWindow = UIManagerSingleton<WorldMapUIManager>.Instance.GetWindow<PartyInviteWindow>();
			inviteWindow.InitInviteInfo();
			inviteWindow.ShowWindow(true);
			inviteWindow.InitData();
		}

		private void onResponseInvite(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
				return;

			// A refused invitation frees its slot again.
			foreach (KeyValuePair<int, InviteInfo> pair in new List<KeyValuePair<int, InviteInfo>>(inviteDic))
			{
				pair.Value.IsInvite = false;
				if (pair.Key < memberBarList.Count)
					memberBarList[pair.Key].SetEmptySlot();
			}
			inviteDic.Clear();
			MessageBoxUIManager.ShowOK(rCode.Message);
		}

		/// <summary>
		/// The friend invited to a place has come into the room: the place shows it.
		/// </summary>
		private void onInDungeonUser(List<Multi.Object.MultiCharacter> multiCharList, MultiDungeonManager.DungeonType dgType)
		{
			foreach (Multi.Object.MultiCharacter member in multiCharList)
			{
				int index = findInvite(member.CharBattleInfo.cid);
				if (index < 0)
					continue;
				inviteDic[index].IsInvite = false;
				inviteDic.Remove(index);
				joinedDic[index] = member.CharBattleInfo;
			}
			if (IsShow)
				updateSlots();
		}

		/// <summary>
		/// The friend invited has turned it down: its place is free again.
		/// </summary>
		private void onInviteReject(int cid)
		{
			int index = findInvite(cid);
			if (index < 0)
				return;
			inviteDic[index].IsInvite = false;
			inviteDic.Remove(index);
			memberBarList[index].SetEmptySlot();
		}

		private int findInvite(int cid)
		{
			foreach (KeyValuePair<int, InviteInfo> pair in inviteDic)
			{
				if (pair.Value.FriendInfo.fcid == cid)
					return pair.Key;
			}
			return -1;
		}

		private int findEmptySlot()
		{
			for (int i = 1; i < memberBarList.Count; i++)
			{
				if (!inviteDic.ContainsKey(i) && !joinedDic.ContainsKey(i) && (roomMemberList == null || i >= roomMemberList.Count))
					return i;
			}
			return -1;
		}

		/// <summary>
		/// The leader fills the first slot with this player and offers invites on the others; in a
		/// joined room every member is shown and nobody but the leader invites.
		/// </summary>
		private void updateSlots()
		{
			bool isJoined = roomMemberList != null;
			for (int i = 0; i < memberBarList.Count; i++)
			{
				PartyMemberInfoBar bar = memberBarList[i];
				bar.SetRoomOnwerSlot(i == 0);

				DCharBattleInfo member = null;
				if (isJoined)
					member = i < roomMemberList.Count ? roomMemberList[i] : null;
				else if (i == 0)
					member = DCharBattleInfo.NewInstanceWithMyChar();
				else
					joinedDic.TryGetValue(i, out member);

				InviteInfo invite;
				if (member != null)
				{
					bar.SetData(member);
					bar.SetActiveInviteButton(false);
				}
				else if (inviteDic.TryGetValue(i, out invite))
				{
					bar.SetInviteData(invite);
					bar.SetActiveInviteButton(true);
				}
				else
				{
					bar.SetEmptySlot();
					bar.SetActiveInviteButton(!isJoined);
				}
			}
		}
	}
}
