/*
 * Lists the stages of one chapter, with normal and hard mode toggles and a daily time-circle key
 * progress bar. SetStageData is the entry point. It decides which stages are open by dungeon type,
 * collects star counts and drop gifts, fills the list and then starts waitForFrame to fix the
 * layout. A quest-mode change on WorldMapUIManager reruns SetStageData with the stored lists and
 * syncs the toggles. Turning a toggle on writes the mode back to the manager.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using Script.UI.Base;
using Script.Data.Enum;
using Script.Data.Quest;
using Script.Data.Manager;
using Script.Data.DNData;
using Script.UI.WorldMap.Data;
using Script.UI.Common;
using Script.GameSystem.Manager;

namespace Script.UI.WorldMap
{
	public class ChapterInfoWindow : WindowObject
	{
		//================================
		// 멤버 변수
		//================================
		WorldMapUIManager manager;

		int stageCount = 0;
		int chapterNumber;

		List<int> openList;
		List<int> clearList;

		/// <summary>
		/// Side background height and Y position used for MAIN chapters; other dungeon types use
		/// fixed values in waitForFrame.
		/// </summary>
		public int MainSideBGHeight = 560;
		public float MainSideBGPositionY = -380f;


		UIWrapContentTwoHelper<StageInfoBar, ChapterInfoData> content;

		UISprite sideBG;

		UISprite background;
		UISprite border;
		UISprite titleBar;

		Transform tfWrapContent;

		UIToggleHelper ToggleNormal;
		UIToggleHelper ToggleHard;

		GameObject goTimeCircleInfo;
		UIProgressBar progressBar;
		UILabel labelProgressBar;

		UIButtonHelper btnHelp;

		QuestDungeonType dungeonType;


		protected override void init()
		{
			manager = UIManagerSingleton<WorldMapUIManager>.Instance;

			content = UIWrapContentTwoHelper<StageInfoBar, ChapterInfoData>.NewInstance(GetUIContainer.Get<UIWrapContentAdvancedTwo>("WrapContent"));

			EventDelegate.Add(GetUIContainer.Get<UIButton>("BtnClose").onClick, onClickClose);

			sideBG = GetUIContainer.Get<UISprite>("SideBG");
			tfWrapContent = GetUIContainer.Get<UIWrapContentAdvancedTwo>("WrapContent").transform;
			ToggleNormal = GetUIContainer.Get<UIToggleHelper>("ToggleNormal");
			ToggleHard = GetUIContainer.Get<UIToggleHelper>("ToggleHard");

			background = GetUIContainer.Get<UISprite>("Background");
			border = GetUIContainer.Get<UISprite>("Border");
			titleBar = GetUIContainer.Get<UISprite>("TitleBar");

			goTimeCircleInfo = GetUIContainer.Get<Transform>("timeCircleKeyPanel").gameObject;
			progressBar = GetUIContainer.Get<UIProgressBar>("timeCircleProgressBar");
			labelProgressBar = GetUIContainer.Get<UILabel>("labelValue");
			btnHelp = GetUIContainer.Get<UIButtonHelper>("BtnPopup");

			UIManagerSingleton<WorldMapUIManager>.Instance.OnChangeQuestMode += (questMode) =>
			{
				// The rerun happens only after SetStageData has stored lists, so a mode change
				// before the first chapter is shown only syncs the toggles.
				if (openList != null)
					SetStageData(chapterNumber, openList, clearList);

				if (questMode == E_QuestMode.Mode1 && ToggleNormal.value == false)
					ToggleNormal.value = true;

				if (questMode == E_QuestMode.Mode2 && ToggleHard.value == false)
					ToggleHard.value = true;
			};

			EventDelegate.Add(ToggleNormal.onChange, () =>
				{
					// onChange fires for the toggle being turned off as well, so only the toggle
					// turning on sets the mode.
					if (UIToggle.current.value)
						UIManagerSingleton<WorldMapUIManager>.Instance.QuestMode = E_QuestMode.Mode1;
				});
			EventDelegate.Add(ToggleHard.onChange, () =>
				{
					if (UIToggle.current.value)
						UIManagerSingleton<WorldMapUIManager>.Instance.QuestMode = E_QuestMode.Mode2;
				});

			EventDelegate.Add(btnHelp.onClick, () => LocalUtil.ShowTouchNotice(E_LocalizeKey.A1161));
		}

		protected override void destroy()
		{

		}

		protected override void overrideShowWindow(bool show)
		{
			if(show == true)
			{
				UIManagerSingleton<WorldMapUIManager>.Instance.GetWindow<WorldMapTitleWindow>().TitleName = WorldMapTitleWindow.Title.WorldMapChapterInfo;

				if (UIManagerSingleton<WorldMapUIManager>.Instance.QuestMode == Script.Data.Enum.E_QuestMode.Mode1)
				{
					ToggleNormal.value = true;
				}
				else
				{
					ToggleHard.value = true;
				}
			}
		}

		protected override void onLocalize()
		{
			// chapterNumber stays 0 until SetStageData runs, so the chapter title is skipped until
			// then.
			if (chapterNumber != 0) GetUIContainer.Get<UILabel>("ChapterName").text = BasisType.CHAPT_TITLE_LANG_ID.GetInt(chapterNumber).ToLanguageText();

			ToggleNormal.DefaultText = E_LocalizeKey.A239.ToText();
			ToggleHard.DefaultText = E_LocalizeKey.A240.ToText();
		}

		private void onClickClose()
		{
			UIManagerSingleton<WorldMapUIManager>.Instance.GetWindow<WorldMapTitleWindow>().GoBack();
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnBack01);
		}
		//================================
		// 외부 호출 메서드
		//================================

		public void SetStageData(int _chapterNumber, List<int> openList, List<int> clearList)
		{
			this.openList = openList;
			this.clearList = clearList;

			chapterNumber = _chapterNumber;

			// The key panel is shown only for MAIN chapters.
			goTimeCircleInfo.SetActive(QuestDungeonType.GetDungeonType(chapterNumber) == QuestDungeonType.MAIN);

			bool isClearTimeCircle = manager.CharQuestInfo.IsClearTimeCircle(chapterNumber);
			int timeCircleCount = manager.CharQuestInfo.TimeCircleCount(chapterNumber);
			int count = BasisType.TIME_CIRCLE_NEED_KEY_COUNT.GetInt(-1);
			// For example, 3 keys out of 5 needed gives a value of 0.6 and the label "3/5".
			progressBar.value = (float)timeCircleCount / (float)count;
			labelProgressBar.text = string.Format("{0}/{1}", timeCircleCount, count);

			// Once the daily keys are complete the bar empties and the label becomes a countdown;
			// stopping first keeps only one timer running, and none over another chapter's keys.
			StopCoroutine("TimeCircleTImer");
			if(isClearTimeCircle)
			{
				progressBar.value = 0f;
				StartCoroutine("TimeCircleTImer");
			}

			List<QuestData> chapterQuestList;
			// Non-MAIN chapters always use Mode1; only MAIN reads the manager's selected mode.
			E_QuestMode questMode = E_QuestMode.Mode1;

			dungeonType = QuestDungeonType.GetDungeonType(chapterNumber);

			if (dungeonType == QuestDungeonType.MAIN)
			{
				questMode = UIManagerSingleton<WorldMapUIManager>.Instance.QuestMode;

				ToggleNormal.GetComponent<UIWidget>().alpha = 1f;
				ToggleHard.GetComponent<UIWidget>().alpha = 1f;
			}
			else
			{
				// For other dungon types the toggles are made invisible by setting alpha to 0
				// rather than being deactivated.
				ToggleNormal.GetComponent<UIWidget>().alpha = 0f;
				ToggleHard.GetComponent<UIWidget>().alpha = 0f;
			}

			if (dungeonType == QuestDungeonType.DAY_DUNGEON)
			{
				chapterQuestList = NonCreateSingleton<QuestDataManager>.Instance.GetAllQuestModeQuestList(_chapterNumber, NonCreateSingleton<QuestManager>.Instance.DailyDungeonStageNo);

				// This assigns the openList parameter, not the field, so the stored list keeps the
				// caller's values and each rerun computes the daily list again.
				openList = new List<int>();

				for(int i = 0; i < chapterQuestList.Count; i++)
				{
					// Modes up to one past the last finished daily mode are open. For example, if
					// finishDailyQuestMode is 1, quests of modes 1 and 2 are added.
					if (chapterQuestList[i].quest_mode <= (E_QuestMode)UIManagerSingleton<WorldMapUIManager>.Instance.finishDailyQuestMode + 1)
						openList.Add(chapterQuestList[i].quest_id);
				}
            }
			else if(dungeonType == QuestDungeonType.TIME_DUNGEON || dungeonType == QuestDungeonType.INFINITY_DUNGEON)
			{
				// Every Mode1 stage of time and infinity dungeons counts as open.
				chapterQuestList = NonCreateSingleton<QuestDataManager>.Instance.GetChapterQuestList(_chapterNumber, E_QuestMode.Mode1);

				openList = new List<int>();
				for(int i = 0; i < chapterQuestList.Count; i++)
				{
					openList.Add(chapterQuestList[i].quest_id);
				}
			}
			else
			{
				stageCount = NonCreateSingleton<QuestDataManager>.Instance.GetChapterQuestCount(_chapterNumber, questMode);
				chapterQuestList = NonCreateSingleton<QuestDataManager>.Instance.GetChapterQuestList(_chapterNumber, questMode);
			}



			List<ChapterInfoData> dataList = new List<ChapterInfoData>();

			List<int> starCounts = new List<int>();

			DCharQuestDetail charQuestDetail = UIManagerSingleton<WorldMapUIManager>.Instance.QuestDetailList.Find(data => (data.chapt_no == chapterNumber && data.quest_mode == (byte)questMode));
			byte[] tempStarCounts;

			// Without server detail for this chapter and mode, a zero-filled array sized to the
			// chapter's quest count gives each stage 0 stars.
			if (charQuestDetail == null)
			{
				tempStarCounts = new byte[NonCreateSingleton<QuestDataManager>.Instance.GetChapterQuestCount(chapterNumber, questMode)];
			}
			else
			{
				tempStarCounts = charQuestDetail.star_count;
			}

			foreach (byte tempValue in tempStarCounts)
			{
				byte starCount = tempValue;
				starCounts.Add(starCount);
			}

			List<int> giftList = new List<int>();

			for(int i = 0; i < chapterQuestList.Count; i++)
			{
				dataList.Add(new ChapterInfoData(chapterQuestList[i], openList, starCounts, clearList));

				var list = NonCreateSingleton<QuestDataManager>.Instance.GetQuestDropCardDataList(dataList[i].questData.quest_id);

				for(int j = 0; j < list.Count; j++)
				{
					// Drops whose gift_type is 1 have their gift ids passed to ReadItemList before
					// the list is filled.
					if (list[j].gift_type == 1)
						giftList.Add(list[j].gift);
				}
			}
			NonCreateSingleton<ItemDataManager>.Instance.ReadItemList(giftList);
			content.SetData(dataList, true, false);


			if (dungeonType == QuestDungeonType.MAIN)
			{
				int curStage = 0;
				for (int i = 0; i < openList.Count; i++)
				{
					QuestData data = NonCreateSingleton<QuestDataManager>.Instance.GetQuest(openList[i]);

					if (data.quest_mode != questMode)
						continue;

					if(data.chapt_no == _chapterNumber)
					{
						curStage++;
					}
				}
			}

			onLocalize();
			StartCoroutine("waitForFrame");
        }

		/// <summary>
		/// Counts down to the next local midnight and updates the label every second. Fields are
		/// not zero-padded: at 23:54:57 the label reads "0:5:3". The loop runs until stopped by
		/// name in SetStageData.
		/// </summary>
		IEnumerator TimeCircleTImer()
		{
			while (true)
			{
				System.DateTime nowTime = System.DateTime.Now;
				System.DateTime dateTime = new System.DateTime(nowTime.Year, nowTime.Month, nowTime.Day, 0, 0, 0);
				System.DateTime toTime = dateTime.AddDays(1);

				System.TimeSpan time = toTime - nowTime;

				string timerStr = string.Format("{0}:{1}:{2}", time.Hours, time.Minutes, time.Seconds);
				labelProgressBar.text = timerStr;

				yield return new WaitForSeconds(1f);
			}
		}

		/// <summary>
		/// Waits one frame before resizing the side background and another before resetting the
		/// list's scroll position, so the reset happens after the resize.
		/// </summary>
		IEnumerator waitForFrame()
		{
			yield return null;

			if(dungeonType == QuestDungeonType.MAIN)
			{
				sideBG.height = MainSideBGHeight;
				sideBG.transform.localPosition = new Vector3(0f, MainSideBGPositionY, 0f);
			}
			else
			{
				sideBG.height = 590;
				sideBG.transform.localPosition = new Vector3(0f, -365f, 0f);
			}



			yield return null;
			content.SetFirstLast();
			content.ResetPosition();
			content.SortBasedOnScrollMovement();
		}
	}
}
