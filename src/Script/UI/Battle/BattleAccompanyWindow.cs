/*
 * Battle window holding one companion slot and two party-member slots, all
 * BattleAccompanyFriendInfo widgets. SetAccompanyMode, called from outside, shows the single
 * companion and clears the party slots. When a multi dungeon finishes loading, the FriendData of
 * every joined character is gathered and the window switches to party mode. When a user leaves a
 * raid, the matching slot hides and the grid re-lays itself. The MultiDungeonManager subscriptions
 * made in init are removed in destroy.
 */
using Multi.Object;
using Script.UI.Base;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Script.UI.Battle
{
    public class BattleAccompanyWindow : WindowObject
    {
        BattleAccompanyFriendInfo accompanyFriend;
        List<BattleAccompanyFriendInfo> partyMemberList = new List<BattleAccompanyFriendInfo>();
        UIGrid grid;

        protected override void init()
        {
            accompanyFriend = GetUIContainer.Get<BattleAccompanyFriendInfo>("AccompanyFriend");

            // Exactly two party slots exist; setPartyMode fills only these, whatever the number of
            // characters.
            partyMemberList.Add(GetUIContainer.Get<BattleAccompanyFriendInfo>("PartyMemeber1"));
            partyMemberList.Add(GetUIContainer.Get<BattleAccompanyFriendInfo>("PartyMemeber2"));

            grid = GetUIContainer.Get<UIGrid>("Grid");

            MultiDungeonManager.Instance.OnDungeonLoadCompleteEvent += onLoadComplete;
            MultiDungeonManager.Instance.OnOutDungeonUserEvent += onOutDungeonUser;
        }

        protected override void destroy()
        {
            MultiDungeonManager.Instance.OnDungeonLoadCompleteEvent -= onLoadComplete;
            MultiDungeonManager.Instance.OnOutDungeonUserEvent -= onOutDungeonUser;
        }

        protected override void overrideShowWindow(bool show)
        {
        }

        protected override void onLocalize()
        {
        }

        public void SetAccompanyMode(FriendData fd)
        {
            ShowWindow(true);
            accompanyFriend.SetData(fd);
            accompanyFriend.SetAccompanyMode();

            for (int i = 0; i < partyMemberList.Count; ++i)
            {
                // Party slots are cleared so nothing from an earlier party stays visible, while
                // their pricing is still set.
                partyMemberList[i].SetData(null);
                partyMemberList[i].SetAccompanyMode();
            }
        }

        private void setPartyMode(List<FriendData> dataList)
        {
            ShowWindow(true);
            // The companion slot is hidden in party mode, but its pricing is still switched to
            // party values.
            accompanyFriend.SetActive(false);
            accompanyFriend.SetPartyMode();

            for (int i = 0; i < partyMemberList.Count; ++i)
            {
                partyMemberList[i].SetPartyMode();
                // Extra entries are ignored and missing ones clear the slot; with one friend, slot
                // 0 shows it and slot 1 hides.
                partyMemberList[i].SetData((i >= dataList.Count) ? null : dataList[i]);
            }
        }

        private void onLoadComplete(ResultCode mResultCode)
        {
            // Any result other than SUCCESS leaves the window exactly as it was.
            if (mResultCode == ResultCode.SUCCESS)
            {
                List<FriendData> dataList = new List<FriendData>();
                foreach (MultiCharacter multiCharacter in MultiDungeonManager.Instance.MultiCharDatas.Values)
                {
                    // Characters without FriendData get no slot; slot order follows the
                    // dictionary's value enumeration.
                    if (multiCharacter.FriendData == null)
                        continue;
                    dataList.Add(multiCharacter.FriendData);
                }
                setPartyMode(dataList);
            }
        }

        private void onOutDungeonUser(MultiCharacter multiChar, MultiDungeonManager.DungeonType dgType)
        {
            // Only raid departures are handled; other dungeon types leave the slots as they are.
            if (dgType == MultiDungeonManager.DungeonType.Raid)
            {
                for (int i = 0; i < partyMemberList.Count; ++i)
                {
                    partyMemberList[i].CheckState(multiChar.mMultiHealth);
                }
                // Repositions the grid so the remaining visible slots close the gap left by the
                // hidden one.
                grid.Reposition();
            }
        }
    }
}
