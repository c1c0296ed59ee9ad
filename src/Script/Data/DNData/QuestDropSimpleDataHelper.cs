/*
 * Raw row of the simple quest drop table, keyed by quest ID plus sequence; the quest manager wraps
 * each row in a display object that turns its description ID into text.
 */
using System;

namespace Script.Data.DNData
{
    public class QuestDropSimpleDataHelper : Assets.src.datas.DNData
    {
        public int quest_id;
        public short seq;
        public byte item_grade;
        public string icon;
        public int description_id;

        readonly string[] primaryKey = new string[] { "quest_id", "seq" };
        readonly string tableName = Constants.Resource.E_DataType.QuestDropSimpleData.ToString();

        public QuestDropSimpleDataHelper() : base() { }

        public override string[] getPrimaryKey()
        {
            return primaryKey;
        }

        public override String getTableName()
        {
            return tableName;
        }
    }
}
