/*
 * Bundles one quest with its open, clear and star-count id lists. The constructor takes star
 * counts before the clear list, unlike the field order.
 */
using System.Collections.Generic;
using Script.Data.Quest;
using Script.Data.Enum;
namespace Script.UI.WorldMap.Data
{
    public class ChapterInfoData
    {
        public QuestData questData;
        public List<int> openList;
        public List<int> clearList;
        public List<int> starCountList;
        public ChapterInfoData(QuestData _questData, List<int> _openList, List<int> _starCountList, List<int> _clearList)
        {
            this.questData = _questData;
            this.openList = _openList;
            this.starCountList = _starCountList;
            this.clearList = _clearList;
        }
    }
}
