/*
 * One row of the achievement table, as raw integer and byte columns, keyed by achieve_id.
 * AchievementData converts each row into typed, read-only fields.
 */
using Script.Data.Enum;
using Assets.src.datas;

namespace Script.Data.DNData
{
    public class AchievementDataHelper : Assets.src.datas.DNData
    {
        public int achieve_id;
        public int name_id;
        public int contents_id;
        public int group_id;
        public short group_seq;
        public byte achieve_category;
        public byte achieve_type;
        public int achieve_comp1;
        public int achieve_comp2;
        public byte gift_type;
        public int gift;
        public byte gift_option;
        public short item_count;
        public byte event_check;

        /// <summary>
        /// The row is identified by achieve_id alone.
        /// </summary>
        private readonly string[] primaryKey = new string[] { "achieve_id" };
        /// <summary>
        /// The table name is the name of the AchieveData enum member.
        /// </summary>
        private readonly string tableName = Constants.Resource.E_DataType.AchieveData.ToString();

        public override string[] getPrimaryKey()
        {
            return primaryKey;
        }

        public override string getTableName()
        {
            return tableName;
        }
    }
}
