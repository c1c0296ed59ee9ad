using System.Collections.Generic;

using Script.Data.Enum;
using Script.Data.Manager;
using Script.Data.Quest;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;

namespace Script.UI.WorldMap
{
	/// <summary>
	/// The start button under a stage briefing. It takes the stage from the briefing that is open
	/// (the time circle window for time dungeons, the forest's first stage for the infinity
	/// forest) and the buffs and friend from the assist window, and asks the stage manager to
	/// start.
	/// </summary>
	public class QuickButtonWindow : WindowObject
	{
		private UIButtonHelper btnStart;
		private QuestDungeonType dungeonType;

		protected override void init()
		{
			btnStart = GetUIContainer.Get<UIButtonHelper>("BtnStart");
			EventDelegate.Add(btnStart.onClick, onClickedBtnStart);
		}

		protected override void destroy()
		{
		}

		protected override void overrideShowWindow(bool show)
		{
		}

		protected override void onLocalize()
		{
			btnStart.LocalKey = E_LocalizeKey.A1144;
		}

		public void ShowWindow(bool show, QuestDungeonType type)
		{
			dungeonType = type;
			ShowWindow(show);
		}

		private void onClickedBtnStart()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);

			WorldMapUIManager manager = UIManagerSingleton<WorldMapUIManager>.Instance;
			QuestData questData = getQuestData(manager);
			if (questData == null)
			{
				Constants.LogError("QuestData is Null : dungeonType = ", dungeonType);
				return;
			}

			// Hard stages allow the free entries plus the VIP entries a day.
			StageInfoWindow infoWindow = manager.GetWindow<StageInfoWindow>();
			if (questData.DungeonType == QuestDungeonType.MAIN && questData.quest_mode == E_QuestMode.Mode2 &&
				infoWindow != null && infoWindow.QuestData == questData &&
				infoWindow.HardDailyEntranceCount >= infoWindow.HardTotalEntranceAbleCount)
			{
				LocalUtil.ShowNotice(E_LocalizeKey.A741);
				return;
			}

			StageAssistWindow assistWindow = manager.GetWindow<StageAssistWindow>();
			bool useAssist = assistWindow != null && assistWindow.IsShow;
			E_StageBuffType buffType = useAssist ? assistWindow.BuffType : E_StageBuffType.None;
			int fuid = useAssist ? assistWindow.Fuid : 0;
			int fcid = useAssist ? assistWindow.Fcid : 0;

			StageManager.Instance.StartMission(questData, buffType, fuid, fcid);
		}

		private QuestData getQuestData(WorldMapUIManager manager)
		{
			if (dungeonType == QuestDungeonType.TIME_DUNGEON)
			{
				TimeCircleWindow timeCircleWindow = manager.GetWindow<TimeCircleWindow>();
				return timeCircleWindow != null ? timeCircleWindow.QuestData : null;
			}

			if (dungeonType == QuestDungeonType.INFINITY_DUNGEON)
			{
				List<QuestData> list = NonCreateSingleton<QuestDataManager>.Instance.GetChapterQuestList(QuestDungeonType.INFINITY_DUNGEON.BeginChapter, E_QuestMode.Mode1);
				return (list != null && list.Count > 0) ? list[0] : null;
			}

			StageInfoWindow infoWindow = manager.GetWindow<StageInfoWindow>();
			return infoWindow != null ? infoWindow.QuestData : null;
		}
	}
}
