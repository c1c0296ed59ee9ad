/*
 * Drives one content entry on the world map, such as raid, league, daily dungeon, time circle or
 * infinity forest, chosen by the serialized contentMode. Start caches the world map manager, wires
 * the entry's toggle and the shared close and back buttons, and sets the lock from the mode and
 * the player level. Turning the toggle on opens that mode's windows through the matching Set
 * method. Turning it off hides the blur, chapter, detail and party windows. SetSimpleInfo only
 * stores the chapter number and the lists that the Set methods pass on.
 */
using Script.Data.Enum;
using Script.Data.Manager;
using Script.Data.Quest;
using Script.UI.Base;
using Script.UI.InfinityForest;
using Script.UI.PvXSelect;
using UnityEngine;

namespace Script.UI.WorldMap
{
    public class ContentSimpleInfo : BaseLocalizeLabel
    {
        [SerializeField] private UILabel ChapterName;

        [SerializeField] private UIToggle Toggle;

        public int ChapterNumber { get; private set; } = 0;

        public E_ContentMode ContentMode => contentMode;

        [SerializeField] private E_ContentMode contentMode;

        /// <summary>
        /// Unlike the chapter entry, this setter always applies and does not skip any toggle event.
        /// </summary>
        public bool IsLock
        {
            get { return isLock; }
            set
            {
                isLock = value;
                this.gameObject.SetActive(!isLock);
            }
        }

        private bool isLock = false;

        private System.Collections.Generic.List<int> openList;
        private System.Collections.Generic.List<int> clearList;

        private WorldMapUIManager manager;


        private void Start()
        {
            // manager is assigned only here, so every Set method needs Start to have run first.
            manager = Script.UI.Base.UIManagerSingleton<WorldMapUIManager>.Instance;
            EventDelegate.Add(Toggle.onChange, () =>
            {
                if (UIToggle.current.value == true && UIToggle.current == Toggle)
                {
                    switch (contentMode)
                    {
                        case (E_ContentMode.Raid):
                            // The toggle path passes isJoin false and questID 0, which opens the
                            // raid chapter's stage list.
                            SetParty(false);
                            break;
                        case (E_ContentMode.League):
                            SetPvP();
                            // The toggle is switched back off at once so the league entry never
                            // stays selected. That re-raises onChange, which takes the off branch.
                            UIToggle.current.value = false;
                            break;
                        case (E_ContentMode.DailyDungeon):
                            SetDailyDungeon();
                            break;
                        case (E_ContentMode.TimeCircle):
                            SetTimeCircle();
                            break;
                        case (E_ContentMode.InfinityForest):
                            SetInfinityForest();
                            break;
                        default:
                            // A mode without a case only logs an error and opens nothing.
                            Constants.LogError("설정되지 않음: ", contentMode); break;
                    }
                }
                else if (UIToggle.current.value == false && UIToggle.current == Toggle)
                {
                    manager.GetWindow<BlurWindow>().ShowWindow(false);
                    manager.GetWindow<ChapterInfoWindow>().ShowWindow(false);
                    manager.GetWindow<ChapterDetailWindow>().ShowWindow(false);
                    manager.GetWindow<PartyWindow>().ShowWindow(false);
                }
            });

            EventDelegate.Add(manager.GetWindow<ChapterInfoWindow>().GetUIContainer.Get<UIButton>("BtnClose").onClick, () =>
            {
                if (contentMode == E_ContentMode.Raid
                    || contentMode == E_ContentMode.DailyDungeon
                    || contentMode == E_ContentMode.TimeCircle
                    || contentMode == E_ContentMode.InfinityForest)
                {
                    Toggle.value = false;
                }
            });

            EventDelegate.Add(manager.GetWindow<WorldMapTitleWindow>().GetUIContainer.Get<UIButton>("BtnBack").onClick, () =>
            {
                // By operator precedence, the WorldMap title check applies only to Raid. Daily
                // dungeon, time circle and infinity forest turn off on any back press.
                if ((manager.GetWindow<WorldMapTitleWindow>().TitleName == WorldMapTitleWindow.Title.WorldMap && contentMode == E_ContentMode.Raid)
                    || contentMode == E_ContentMode.DailyDungeon
                    || contentMode == E_ContentMode.TimeCircle
                    || contentMode == E_ContentMode.InfinityForest)
                {
                    Toggle.value = false;
                }
            });

            // Example: at player level 9 with a league open level of 10, the league entry is
            // hidden; at level 10 it shows. Raid and time circle are always unlocked here, and
            // infinity forest is always locked.
            switch (contentMode)
            {
                case E_ContentMode.Raid: IsLock = false; break;
                case E_ContentMode.League:
                    IsLock = SaveDataManager.Instance.m_PlayerLevel < BasisType.LEAGUE_OPEN_LEVEL.GetInt(); break;
                case E_ContentMode.DailyDungeon:
                    IsLock = SaveDataManager.Instance.m_PlayerLevel < BasisType.DAILY_DUNGEON_OPEN_LEVEL.GetInt(); break;
                case E_ContentMode.TimeCircle:
                    IsLock = false;
                    break;
                case E_ContentMode.InfinityForest:
                    IsLock = true; break;

                default: Constants.LogError("설정되지 않음: ", contentMode); break;
            }
        }

        /// <summary>
        /// Unlike the chapter entry, this sets no lock; the lock comes only from Start.
        /// </summary>
        public void SetSimpleInfo(int _chapterNumber, System.Collections.Generic.List<int> openList, System.Collections.Generic.List<int> clearList)
        {
            ChapterNumber = _chapterNumber;
            this.openList = openList;
            this.clearList = clearList;
            onLocalize();
        }

        /// <summary>
        /// Both isJoin true and a nonzero questID show the blur, party, stage info and quick button
        /// windows for that quest; only the join path also calls SetRoomJoin. With isJoin false and
        /// questID 0, it opens the raid chapter list instead. The background switches to Mode2 on
        /// every path.
        /// </summary>
        public void SetParty(bool isJoin = true, int questID = 0)
        {
            if (isJoin)
            {
                QuestData quest = QuestDataManager.Instance.GetQuest(questID);
                manager.GetWindow<BlurWindow>().ShowWindow(true);

                manager.GetWindow<PartyWindow>().ShowWindow(true);
                manager.GetWindow<StageInfoWindow>().ShowWindow(true);
                manager.GetWindow<StageInfoWindow>().SetData(quest);
                manager.GetWindow<PartyQuickButtonWindow>().SetRoomJoin();
                manager.GetWindow<PartyQuickButtonWindow>().SetQuestData(quest);
                manager.GetWindow<PartyQuickButtonWindow>().ShowWindow(true);
                
            }
            else
            {
                if (questID == 0)
                {
                    manager.GetWindow<ChapterInfoWindow>().ShowWindow(true);
                    // Passes the lists SetSimpleInfo stored, which are null if it never ran.
                    manager.GetWindow<ChapterInfoWindow>().SetStageData(QuestDungeonType.RAID_DUNGEON.BeginChapter, openList, clearList);
                }
                else
                {
                    QuestData quest = QuestDataManager.Instance.GetQuest(questID);
                    manager.GetWindow<BlurWindow>().ShowWindow(true);

                    manager.GetWindow<PartyWindow>().ShowWindow(true);
                    manager.GetWindow<StageInfoWindow>().ShowWindow(true);
                    manager.GetWindow<StageInfoWindow>().SetData(quest);
                    manager.GetWindow<PartyQuickButtonWindow>().SetQuestData(quest);
                    manager.GetWindow<PartyQuickButtonWindow>().ShowWindow(true);
                }
            }

            Script.UI.Base.UIManagerSingleton<WorldMapUIManager>.Instance.OnChangeBackgroundColor(E_QuestMode.Mode2);
        }
        public void SetPvP()
        {
            // The PvX UI is created first, then the four world map windows are hidden.
            PvXSelectUIManager.CreateUI();
            manager.GetWindow<ChapterInfoWindow>().ShowWindow(false);
            manager.GetWindow<ChapterDetailWindow>().ShowWindow(false);
            manager.GetWindow<BlurWindow>().ShowWindow(false);
            manager.GetWindow<PartyWindow>().ShowWindow(false);
        }

        /// <summary>
        /// Daily dungeon and time circle differ only in which dungeon type's first chapter is
        /// listed. Both use the Mode1 background.
        /// </summary>
        public void SetDailyDungeon()
        {
            manager.GetWindow<ChapterInfoWindow>().ShowWindow(true);
            manager.GetWindow<ChapterInfoWindow>().SetStageData(QuestDungeonType.DAY_DUNGEON.BeginChapter, openList, clearList);
            manager.OnChangeBackgroundColor(E_QuestMode.Mode1);
        }

        public void SetTimeCircle()
        {
            manager.GetWindow<ChapterInfoWindow>().ShowWindow(true);
            manager.GetWindow<ChapterInfoWindow>().SetStageData(QuestDungeonType.TIME_DUNGEON.BeginChapter, openList, clearList);
            manager.OnChangeBackgroundColor(E_QuestMode.Mode1);
        }

        public void SetInfinityForest()
        {
            // With no Mode1 quests in the infinity dungeon's first chapter, this logs and returns
            // before touching any window.
            if (QuestDataManager.Instance.GetChapterQuestCount(QuestDungeonType.INFINITY_DUNGEON.BeginChapter,
                    E_QuestMode.Mode1) == 0)
            {
                Constants.Log("QuestData is Null");
                return;
            }
            // Moving the title away from WorldMap stops the chapter entries' back handlers, and
            // the Raid entry's, from turning their toggles off.
            Script.UI.Base.UIManagerSingleton<WorldMapUIManager>.Instance.GetWindow<WorldMapTitleWindow>().TitleName = WorldMapTitleWindow.Title.BattleReady;
            manager.GetWindow<BlurWindow>().ShowWindow(true);
            InfinityForestUIManager.CreateUI();
            manager.GetWindow<StageAssistWindow>().ShowWindow(true, QuestDungeonType.INFINITY_DUNGEON);
            manager.GetWindow<QuickButtonWindow>().ShowWindow(true, QuestDungeonType.INFINITY_DUNGEON);
            manager.OnChangeBackgroundColor(E_QuestMode.Mode1);
        }

        /// <summary>
        /// Dungeon modes show the title of their dungeon type's first chapter and league uses a
        /// fixed localize key. Any other mode falls back to ChapterNumber when it is set.
        /// </summary>
        protected override void onLocalize()
        {
            switch (contentMode)
            {
                case E_ContentMode.Raid: ChapterName.text = BasisType.CHAPT_TITLE_LANG_ID.GetInt(QuestDungeonType.RAID_DUNGEON.BeginChapter).ToLanguageText(); break;
                case E_ContentMode.League: ChapterName.text = E_LocalizeKey.A564.ToText(); break;
                case E_ContentMode.DailyDungeon: ChapterName.text = BasisType.CHAPT_TITLE_LANG_ID.GetInt(QuestDungeonType.DAY_DUNGEON.BeginChapter).ToLanguageText(); break;
                case E_ContentMode.TimeCircle: ChapterName.text = BasisType.CHAPT_TITLE_LANG_ID.GetInt(QuestDungeonType.TIME_DUNGEON.BeginChapter).ToLanguageText(); break;
                case E_ContentMode.InfinityForest: ChapterName.text = BasisType.CHAPT_TITLE_LANG_ID.GetInt(QuestDungeonType.INFINITY_DUNGEON.BeginChapter).ToLanguageText(); break;
                default:
                    if (ChapterNumber != 0)
                    {
                        ChapterName.text = BasisType.CHAPT_TITLE_LANG_ID.GetInt(ChapterNumber).ToLanguageText();
                    }
                    break;
            }
        }
    }

}
