/*
 * Shows the drop items and chapter, stage and recommended-level labels for one quest.
 * SetDetailData stores the quest, fills the drop list and then calls onLocalize to write the
 * labels. A quest-mode change looks up the same chapter and stage in the new mode and redraws.
 * Hiding clears the quest, so mode changes while hidden do nothing.
 */
using UnityEngine;


using Script.UI.Base;
using Script.Data.Enum;
using Script.Data.Quest;
using Script.Data.Manager;
using Script.UI.WorldMap.Data;



namespace Script.UI.WorldMap
{
	public class ChapterDetailWindow : WindowObject
	{

		//================================
		// 멤버 변수
		//================================

		UIWrapContentHelper<StageItemBar, QuestDropSimpleData> wrapContentHelper;

		QuestData questData = null;

		ButtonAdvancedHelper btnClose;


		UISprite background;
		UISprite border;

		protected override void init()
		{
			wrapContentHelper = UIWrapContentHelper<StageItemBar, QuestDropSimpleData>.NewInstance(GetUIContainer.Get<UIWrapContentAdvanced>("WrapConent"));
			btnClose = new ButtonAdvancedHelper(GetUIContainer.Get<Transform>("BtnClose"));
			EventDelegate.Add(btnClose.GetUIButton.onClick, () =>
				{
					ShowWindow(false);
					SoundManager.Instance.PlayEffect(E_SoundPath.BtnBack01);
				});

			background = GetUIContainer.Get<UISprite>("Background");
			border = GetUIContainer.Get<UISprite>("Border");


			UIManagerSingleton<WorldMapUIManager>.Instance.OnChangeQuestMode += (questMode) =>
			{
				if (questData != null)
				{
					// Raid dungeons are always looked up in Mode1, whatever mode is selected.
					if (questData.DungeonType == QuestDungeonType.RAID_DUNGEON)
					{
						questData = NonCreateSingleton<QuestDataManager>.Instance.GetQuest(questData.chapt_no, questData.stage_no, E_QuestMode.Mode1);
					}
					else
					{
						questData = NonCreateSingleton<QuestDataManager>.Instance.GetQuest(questData.chapt_no, questData.stage_no, questMode);
					}

					SetDetailData(questData);
				}
			};

			UIManagerSingleton<WorldMapUIManager>.Instance.OnChangeBackgroundColor += (questMode) =>
			{

			};
		}

		protected override void destroy()
		{

		}

		protected override void overrideShowWindow(bool show)
		{
			if (show == false)
			{
				// Clearing the quest stops the mode-change handler and onLocalize from using a
				// stale quest after the window closes.
				questData = null;
			}
		}

		protected override void onLocalize()
		{
			// Label text depends on the quest, so localizing before SetDetailData writes nothing.
			if (questData == null)
				return;


			GetUIContainer.Get<UILabel>("LabelDropItem").text = E_LocalizeKey.A242.ToText();
			GetUIContainer.Get<UILabel>("LabelChapter").text = E_LocalizeKey.A243.ToText();

			btnClose.ButtonText = E_LocalizeKey.A96.ToText();

			GetUIContainer.Get<UILabel>("ChapterNumber").text = questData.chapt_no.ToString(); ;
			GetUIContainer.Get<UILabel>("StageName").text = questData.QuestName;
			GetUIContainer.Get<UILabel>("Recommend").text = E_LocalizeKey.A271.ToText() + ": Lv." + questData.recommand_level;
        }

		//================================
		// 외부 호출 메서드
		//================================

		public void SetDetailData(QuestData _questData)
		{
			questData = _questData;

			// questData must not be null here, because its quest_id is read directly.
			wrapContentHelper.SetData(NonCreateSingleton<QuestDataManager>.Instance.GetQuestDropSimpleDataList(questData.quest_id), true);

			onLocalize();
		}
	}
}
