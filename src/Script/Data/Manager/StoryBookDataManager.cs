/*
 * Reads the story book table during a load, groups the rows by chapter and sorts each chapter's
 * rows by page. Callers then get the number of chapters or a fresh list of one chapter's pages.
 * Both read the dictionary that the reader creates, so they need a load first.
 */
using Script.Data.DNData;
using Script.Data.Manager.Base;
using Script.Data.StoryBook;
using System.Collections.Generic;

namespace Script.Data.Manager
{
    public class StoryBookDataManager : BaseDataManager<StoryBookDataManager>
    {
        #region 1. 멤버 변수
        /// <summary>
        /// Key is the row's chapter number, widened from byte to int.
        /// </summary>
        private Dictionary<int, List<StoryBookData>> storyBookDataListDic;
        #endregion
        #region 2. 생성자

        public StoryBookDataManager()
        {
        }

        #endregion
        #region 3. 멤버 함수

        protected override void setLoadEvent()
        {
            _setLoadEvent(readAchieveData, 1.0f);
        }

        protected override void preLoad()
        {
        }

        protected override void addEvent()
        {
        }

        protected override void removeEvent()
        {
        }

        protected override void clearData()
        {
            if (storyBookDataListDic != null)
            {
                storyBookDataListDic.Clear();
            }

        }

        protected override void clearCachedData()
        {
        }

        private void readAchieveData(ref float progress)
        {
            var loadedData = SQLiteManager.Instance.GameDatabase.ReadTable<StoryBookDataHelper>();

            if (loadedData == null)
            {
                return;
            }

            if (storyBookDataListDic == null)
            {
                storyBookDataListDic = new Dictionary<int, List<StoryBookData>>();
            }

            // Cleared before filling so a reload does not append pages to lists from the previous
            // load.
            storyBookDataListDic.Clear();

            for (int i = 0; i < loadedData.Count; ++i)
            {
                if (loadedData[i] == null)
                {
                    continue;
                }

                var chapter = loadedData[i].chapt;
                var bookNo = loadedData[i].book_no;

                if (storyBookDataListDic.ContainsKey(chapter) == false)
                {
                    storyBookDataListDic.Add(chapter, new List<StoryBookData>());
                }
            
                storyBookDataListDic[chapter].Add(new StoryBookData(loadedData[i]));
            }

            foreach (var itemList in storyBookDataListDic.Values)
            {
                // List.Sort is not stable, so rows with the same page keep no fixed order.
                itemList.Sort((a, b) => a.Page.CompareTo(b.Page));
            }
        }

        /// <summary>
        /// Counts chapters that have at least one row, not pages.
        /// </summary>
        public int GetStoryCount()
        {
            return storyBookDataListDic.Count;
        }

        public List<StoryBookData> GetStoryBookList(int chapter)
        {
            if (storyBookDataListDic.ContainsKey(chapter) == true)
            {
                // A new list over the same StoryBookData objects, so callers can reorder it
                // without touching the cache.
                return new List<StoryBookData>(storyBookDataListDic[chapter]);
            }

            // An unknown chapter gives an empty list, never null.
            return new List<StoryBookData>();
        }
        #endregion
    }
}
