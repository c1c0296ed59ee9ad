using System.Collections.Generic;
using UnityEngine;

using Script.Data.Enum;
using Script.UI.Base;
using Script.UI.Common;

namespace Script.UI.WorldMap
{
	/// <summary>
	/// Stage preparation beside the briefing: the start buffs bought with gems and the friend
	/// taken along. The chosen buffs and friend are read by the quick buttons when the stage
	/// starts.
	/// </summary>
	public class StageAssistWindow : WindowObject
	{
		private readonly Dictionary<E_StageBuffType, BuffItemInfo> buffDic = new Dictionary<E_StageBuffType, BuffItemInfo>();
		private UILabel labelFriendTitle;
		private UILabel labelTotalCost;
		private UIFriendInfo friendInfo;
		private UIButtonHelper btnFriend;
		private GameObject goFriend;

		private int totalBuffCost;

		/// <summary>
		/// The buffs switched on, as flags.
		/// </summary>
		public E_StageBuffType BuffType { get; private set; }

		/// <summary>
		/// The friend taken along; 0 when none.
		/// </summary>
		public int Fuid { get { return friendInfo != null && friendInfo.gameObject.activeSelf ? friendInfo.Fuid : 0; } }
		public int Fcid { get { return friendInfo != null && friendInfo.gameObject.activeSelf ? friendInfo.Fcid : 0; } }

		protected override void init()
		{
			labelFriendTitle = GetUIContainer.Get<UILabel>("LabelFriendTitle");
			labelTotalCost = GetUIContainer.Get<UILabel>("LabelTotalCost");
			friendInfo = GetUIContainer.Get<UIFriendInfo>("FriendInfo");
			btnFriend = GetUIContainer.Get<UIButtonHelper>("BtnFriend");
			Transform friendRoot = GetUIContainer.Get<Transform>("Friend");
			goFriend = friendRoot != null ? friendRoot.gameObject : null;

			// One entry per buff: Buff1 attack, Buff2 defense, Buff3 health, Buff4 exp.
			addBuff(E_StageBuffType.Buff1, "Buff1");
			addBuff(E_StageBuffType.Buff2, "Buff2");
			addBuff(E_StageBuffType.Buff3, "Buff3");
			addBuff(E_StageBuffType.Buff4, "Buff4");

			if (btnFriend != null)
				EventDelegate.Add(btnFriend.onClick, onClickedBtnFriend);
		}

		protected override void destroy()
		{
		}

		protected override void overrideShowWindow(bool show)
		{
			if (show)
			{
				// Every opening starts with no buff and no friend.
				foreach (BuffItemInfo buff in buffDic.Values)
				{
					buff.ResetToggle();
					buff.UpdateBuffInfo();
				}
				BuffType = E_StageBuffType.None;
				totalBuffCost = 0;
				SetAccFriend(null);
				updateCost();
			}
		}

		protected override void onLocalize()
		{
			UICustomUtils.SetText(labelFriendTitle, LocalUtil.ToText(E_LocalizeKey.A877));
			if (btnFriend != null)
				btnFriend.LocalKey = E_LocalizeKey.A879;
			updateCost();
		}

		/// <summary>
		/// Shows or hides the window for a kind of dungeon. Friends come along in story, daily and
		/// time stages only; the exp buff is left out of the infinity forest, whose start carries no
		/// exp buff.
		/// </summary>
		public void ShowWindow(bool show, QuestDungeonType type)
		{
			ShowWindow(show);

			if (!show)
				return;

			bool useFriend = type == QuestDungeonType.MAIN || type == QuestDungeonType.DAY_DUNGEON || type == QuestDungeonType.TIME_DUNGEON;
			CustomUtils.SetActive(goFriend, useFriend);
			if (btnFriend != null)
				btnFriend.SetActive(useFriend);

			foreach (KeyValuePair<E_StageBuffType, BuffItemInfo> pair in buffDic)
				pair.Value.SetActive(!(pair.Key == E_StageBuffType.Buff4 && type == QuestDungeonType.INFINITY_DUNGEON));
		}

		/// <summary>
		/// The friend picked in the companion window; null clears the choice.
		/// </summary>
		public void SetAccFriend(DFriendAccInfo info)
		{
			if (friendInfo == null)
				return;

			friendInfo.SetData(info);
			friendInfo.SetActive(info != null);
		}

		private void addBuff(E_StageBuffType type, string key)
		{
			BuffItemInfo buff = GetUIContainer.Get<BuffItemInfo>(key);
			if (buff == null)
				return;

			buff.onChangedBuffCost = onChangedBuffCost;
			buffDic.Add(type, buff);
		}

		private void onClickedBtnFriend()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
			UIManagerSingleton<WorldMapUIManager>.Instance.GetWindow<AccompanyWindow>().ShowWindow(true);
		}

		/// <summary>
		/// Each call is one change of that buff's toggle (UIToggle.current), which also fires as the
		/// toggle starts, switched off; the cost arrives signed (plus when chosen, minus when dropped,
		/// 0 when free).
		/// </summary>
		private void onChangedBuffCost(E_StageBuffType type, int cost)
		{
			BuffType = UIToggle.current.value ? BuffType | type : BuffType & ~type;
			totalBuffCost += cost;
			if (totalBuffCost < 0)
				totalBuffCost = 0;
			updateCost();
		}

		private void updateCost()
		{
			UICustomUtils.SetText(labelTotalCost, totalBuffCost.ToString());
		}
	}
}
