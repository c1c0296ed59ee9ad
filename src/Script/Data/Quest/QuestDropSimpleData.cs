/*
 * Read-only view of one simple quest drop row, copied from the table helper. The description is
 * looked up as language text from its stored ID on every read instead of being cached.
 */
using Script.Data.DNData;

namespace Script.Data.Quest
{
    public class QuestDropSimpleData
    {
        public int QuestID { get; private set; }
        public short Seq { get; private set; }
        public byte ItemGrade { get; private set; }
        public string Icon { get; private set; }


        private int description_id;

        public string Description
        {
            get
            {
                return LanguageUtil.ToLanguageText(description_id);
            }
        }

        public QuestDropSimpleData(QuestDropSimpleDataHelper helper)
        {
            this.QuestID = helper.quest_id;
            this.Seq = helper.seq;
            this.ItemGrade = helper.item_grade;
            this.Icon = helper.icon;
            this.description_id = helper.description_id;
        }
    }
}
