using System.Collections.Generic;
using UnityEngine;

using Script.Data.DNData;
using Script.Data.Enum;
using Script.Data.Manager;
using Script.Data.Quest;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;

namespace Script.UI.WorldMap
{
	/// <summary>
	/// Stage briefing shown before a battle: name, story, recommended level, cost, drops, the
	/// mission clear steps and, for hard stages, how many of today's entries are used.
	/// </summary>
	public class StageInfoWindow : WindowObject
	{
		private UILabel labelStageName;
		private UILabel labelDescription;
		private UILabel labelRecommend;
		private UILabel labelCost;
		private UISprite costIcon;
		private UILabel labelDropItem;
		private UILabel labelEntrance;
		private UIClearDetail clearDetail;
		private List<UIItem> dropItemList = new List<UIItem>();

		private QuestData questData;

		/// <summary>
		/// The stage the window shows; null until SetData.
		/// </summary>
		public QuestData QuestData
		{
			get { return questData; }
		}

		/// <summary>
		/// Hard-mode entries already made today for the shown stage.
		/// </summary>
		public int HardDailyEntranceCount { get; private set; }

		/// <summary>
		/// Hard-mode entries a day that cost nothing; entries past this cost gems.
		/// </summary>
		public int HardFreeEntranceAbleCount
		{
			get { return BasisType.QUEST_HARD_DAILY_JOIN.GetInt(-1); }
		}

		/// <summary>
		/// All hard-mode entries a day: the free ones plus the VIP bonus.
		/// </summary>
		public int HardTotalEntranceAbleCount
		{
			get { return HardFreeEntranceAbleCount + getVIPHardBonus(); }
		}

		protected override void init()
		{
			labelStageName = GetUIContainer.Get<UILabel>("LabelStageName");
			labelDescription = GetUIContainer.Get<UILabel>("LabelDescription");
			labelRecommend = GetUIContainer.Get<UILabel>("LabelRecommend");
			labelCost = GetUIContainer.Get<UILabel>("LabelCost");
			costIcon = GetUIContainer.Get<UISprite>("CostIcon");
			labelDropItem = GetUIContainer.Get<UILabel>("LabelDropItem");
			labelEntrance = GetUIContainer.Get<UILabel>("LabelEntrance");
			clearDetail = GetUIContainer.Get<UIClearDetail>("ClearDetail");

			Transform dropRoot = GetUIContainer.Get<Transform>("DropItems");
			if (dropRoot != null)
			{
				for (int i = 0; i < dropRoot.childCount; i++)
				{
					UIItem item = dropRoot.GetChild(i).GetComponent<UIItem>();
					if (item != null)
						dropItemList.Add(item);
				}
			}

			// A mode switch on the chapter list shows the same stage of the other mode.
			UIManagerSingleton<WorldMapUIManager>.Instance.OnChangeQuestMode += onChangeQuestMode;
		}

		protected override void destroy()
		{
			if (UIManagerSingleton<WorldMapUIManager>.IsCreated)
				UIManagerSingleton<WorldMapUIManager>.Instance.OnChangeQuestMode -= onChangeQuestMode;
		}

		protected override void overrideShowWindow(bool show)
		{
		}

		protected override void onLocalize()
		{
			UICustomUtils.SetText(labelDropItem, E_LocalizeKey.A242.ToText());

			if (questData == null)
				return;

			UICustomUtils.SetText(labelStageName, questData.DungeonType == QuestDungeonType.DAY_DUNGEON
				? questData.QuestName
				: questData.stage_no.ToString("00") + ". " + questData.QuestName);
			UICustomUtils.SetText(labelDescription, questData.QuestDescription);
			UICustomUtils.SetText(labelRecommend, E_LocalizeKey.A271.ToText() + ": Lv." + questData.recommand_level);

			// Action point wins over battle point when a stage names both.
			if (questData.action_point > 0)
			{
				UICustomUtils.SetText(labelCost, questData.action_point.ToString());
				if (costIcon != null) costIcon.spriteName = "Goods Icon ActionPoint";
			}
			else if (questData.battle_point > 0)
			{
				UICustomUtils.SetText(labelCost, questData.battle_point.ToString());
				if (costIcon != null) costIcon.spriteName = "Goods Icon BattlePoint";
			}
			else
			{
				UICustomUtils.SetText(labelCost, "0");
			}

			updateEntrance();
		}

		/// <summary>
		/// Shows one stage. A null quest only clears the stage-dependent parts.
		/// </summary>
		public void SetData(QuestData data)
		{
			questData = data;
			HardDailyEntranceCount = 0;

			if (questData == null)
			{
				for (int i = 0; i < dropItemList.Count; i++)
					dropItemList[i].SetActive(false);
				CustomUtils.SetActive(clearDetail != null ? clearDetail.gameObject : null, false);
				UICustomUtils.SetText(labelEntrance, string.Empty);
				return;
			}

			HardDailyEntranceCount = getDailyCount(questData);

			// The title names the screen the briefing belongs to; Back then leads to the stage list.
			if (IsShow)
			{
				UIManagerSingleton<WorldMapUIManager>.Instance.GetWindow<WorldMapTitleWindow>().TitleName =
					questData.DungeonType == QuestDungeonType.RAID_DUNGEON ? WorldMapTitleWindow.Title.Raid : WorldMapTitleWindow.Title.BattleReady;
			}

			// Drops: one slot per card drop, extra slots hidden.
			List<QuestDropCardData> drops = NonCreateSingleton<QuestDataManager>.Instance.GetQuestDropCardDataList(questData.quest_id);
			int dropCount = drops != null ? drops.Count : 0;
			List<int> itemIDs = new List<int>();
			for (int i = 0; i < dropCount; i++)
			{
				if (drops[i].gift_type == 1)
					itemIDs.Add(drops[i].gift);
			}
			NonCreateSingleton<ItemDataManager>.Instance.ReadItemList(itemIDs);
			for (int i = 0; i < dropItemList.Count; i++)
			{
				if (i < dropCount)
				{
					dropItemList[i].SetActive(true);
					dropItemList[i].SetData(drops[i].GetGiftObject());
				}
				else
				{
					dropItemList[i].SetActive(false);
				}
			}

			// Mission clear steps exist for main stages only.
			bool isMain = questData.DungeonType == QuestDungeonType.MAIN;
			if (clearDetail != null)
			{
				clearDetail.SetActive(isMain);
				if (isMain)
				{
					clearDetail.SetClearMissionGold(questData.quest_mode == E_QuestMode.Mode2, questData.mission_gold, questData.mission_hard_dia, questData.IsMissionRaidOpen);
					int clearCount = NonCreateSingleton<QuestManager>.Instance != null ? NonCreateSingleton<QuestManager>.Instance.GetCountOfClearQuest(questData) : 0;
					clearDetail.SetClearCount(clearCount);
				}
			}

			onLocalize();
		}

		private void onChangeQuestMode(E_QuestMode questMode)
		{
			if (!IsShow || questData == null || questData.DungeonType != QuestDungeonType.MAIN)
				return;

			QuestData other = NonCreateSingleton<QuestDataManager>.Instance.GetQuest(questData.chapt_no, questData.stage_no, questMode);
			if (other != null)
				SetData(other);
		}

		/// <summary>
		/// Hard stages show today's entries against the day's limit; the entries past the free
		/// ones cost gems.
		/// </summary>
		private void updateEntrance()
		{
			if (labelEntrance == null)
				return;

			if (questData == null || questData.quest_mode != E_QuestMode.Mode2 || questData.DungeonType != QuestDungeonType.MAIN)
			{
				labelEntrance.gameObject.SetActive(false);
				return;
			}

			labelEntrance.gameObject.SetActive(true);
			labelEntrance.text = string.Format("{0}/{1}", HardDailyEntranceCount, HardTotalEntranceAbleCount);
			// Past the free entries each entry costs gems, shown after the count.
			if (HardDailyEntranceCount >= HardFreeEntranceAbleCount)
				labelEntrance.text += " (" + BasisType.VIP_DAILY_JOIN_DIA.GetInt(-1) + ")";
		}

		/// <summary>
		/// Today's entries of a stage, from the chapter progress the world map holds.
		/// </summary>
		private static int getDailyCount(QuestData data)
		{
			WorldMapUIManager manager = UIManagerSingleton<WorldMapUIManager>.Instance;
			if (manager == null || manager.QuestDetailList == null)
				return 0;

			DCharQuestDetail detail = manager.QuestDetailList.Find(a => a.chapt_no == data.chapt_no && a.quest_mode == (byte)data.quest_mode);
			if (detail == null || detail.daily_count == null)
				return 0;

			int index = data.stage_no - 1;
			return (index >= 0 && index < detail.daily_count.Length) ? detail.daily_count[index] : 0;
		}

		private static int getVIPHardBonus()
		{
			if (VIPManager.Instance == null || VIPManager.Instance.MyVIPBenefitsData == null)
				return 0;

			int value;
			return VIPManager.Instance.MyVIPBenefitsData.BenefitsDic.TryGetValue(VIPBenefitsType.HARD_INCREASE, out value) ? value : 0;
		}
	}
}
