/*
 * Drives one selectable chapter entry on the world map. SetSimpleInfo stores the chapter number
 * and the open and clear quest lists. It unlocks the entry only when some open quest belongs to
 * this chapter, hides the entry when locked, and refreshes its title. Turning the toggle on opens
 * the chapter info window with the stored lists, and turning it off hides four world map windows.
 * The chapter info close button turns the toggle off, and so does the title back button while the
 * title is WorldMap.
 */
using Script.Data.Enum;
using Script.Data.Manager;
using Script.Data.Quest;
using Script.UI.Base;
using UnityEngine;

namespace Script.UI.WorldMap
{
    public class ChapterSimpleInfo : BaseLocalizeLabel
    {

        [SerializeField] private UILabel ChapterName;

        [SerializeField] private UIToggle Toggle;

        [SerializeField] private GameObject effect;

        public int ChapterNumber { get; private set; } = 0;

        public bool IsLock
        {
            get
            {
                return isLock;
            }
            set
            {
                // The setter acts only on a real change. It hides the entry when locked and
                // re-arms isFirst, so the next toggle event is skipped.
                if (isLock != value)
                {
                    isLock = value;
                    isFirst = true;

                    this.gameObject.SetActive(!isLock);
                }
            }
        }

        private System.Collections.Generic.List<int> openList;
        private System.Collections.Generic.List<int> clearList;
        private bool isLock = false;
        private bool isFirst = true;

        private void Start()
        {
            var manager = UIManagerSingleton<WorldMapUIManager>.Instance;
            EventDelegate.Add(Toggle.onChange, () =>
            {

                // The first onChange after Start, or after a lock change, is swallowed without
                // opening or closing any window.
                if (isFirst == true)
                {
                    isFirst = false;
                    return;
                }
                if (UIToggle.current.value == true && UIToggle.current == Toggle)
                {
                    SetChapter();
                }
                else if (UIToggle.current.value == false && UIToggle.current == Toggle)
                {
                    UIManagerSingleton<WorldMapUIManager>.Instance.GetWindow<ChapterInfoWindow>().ShowWindow(false);
                    UIManagerSingleton<WorldMapUIManager>.Instance.GetWindow<ChapterDetailWindow>().ShowWindow(false);
                    UIManagerSingleton<WorldMapUIManager>.Instance.GetWindow<PartyWindow>().ShowWindow(false);
                    UIManagerSingleton<WorldMapUIManager>.Instance.GetWindow<BlurWindow>().ShowWindow(false);
                }
            });

            EventDelegate.Add(manager.GetWindow<ChapterInfoWindow>().GetUIContainer.Get<UIButton>("BtnClose").onClick, () =>
            {
                // If the toggle was on, this raises onChange again, which takes the off branch and
                // hides the windows.
                Toggle.value = false;
            });

            EventDelegate.Add(manager.GetWindow<WorldMapTitleWindow>().GetUIContainer.Get<UIButton>("BtnBack").onClick, () =>
            {
                if (manager.GetWindow<WorldMapTitleWindow>().TitleName == WorldMapTitleWindow.Title.WorldMap)
                    Toggle.value = false;
            });
        }

        public void SetChapter()
        {
            UIManagerSingleton<WorldMapUIManager>.Instance.OnChangeBackgroundColor(UIManagerSingleton<WorldMapUIManager>.Instance.QuestMode);
            UIManagerSingleton<WorldMapUIManager>.Instance.GetWindow<ChapterInfoWindow>().ShowWindow(true);
            // Before SetSimpleInfo runs, ChapterNumber is 0 and both lists are null.
            UIManagerSingleton<WorldMapUIManager>.Instance.GetWindow<ChapterInfoWindow>().SetStageData(ChapterNumber, openList, clearList);

        }

        public void SetSimpleInfo(int _chapterNumber, System.Collections.Generic.List<int> openList, System.Collections.Generic.List<int> clearList)
        {
            ChapterNumber = _chapterNumber;
            this.openList = openList;
            this.clearList = clearList;

            // Example: openList [101, 205], where quest 205 has chapt_no 3, unlocks chapter 3 and
            // leaves chapter 4 locked. An empty list locks every chapter.
            bool bLock = true;
            for (int i = 0; i < openList.Count; i++)
            {
                QuestData data = QuestDataManager.Instance.GetQuest(openList[i]);
                if (data.chapt_no == _chapterNumber)
                {
                    bLock = false;
                    break;
                }
            }
            IsLock = bLock;

            onLocalize();
        }

        protected override void onLocalize()
        {
            // ChapterNumber 0 means no chapter has been set, so the label keeps its current text.
            if (ChapterNumber != 0)
            {
                ChapterName.text = BasisType.CHAPT_TITLE_LANG_ID.GetInt(ChapterNumber).ToLanguageText();
            }
        }
    }

}
