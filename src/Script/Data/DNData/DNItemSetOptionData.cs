/*
 * Holds one row of the item set option table. Its key combines set_id and set_count, so a set can
 * have one row per piece count.
 */
namespace Script.Data.DNData
{
    public class DNItemSetOptionData : Assets.src.datas.DNData
    {
        public int set_id;
        public byte set_count;
        public byte item_set_type;
        public byte item_grade_group;
        public short item_level;
        public byte item_option_type;
        /// <summary>
        /// option_value goes with item_option_type in the same row.
        /// </summary>
        public short option_value;

        private readonly string[] primaryKey = new string[] { "set_id", "set_count" };
        private readonly string tableName = Constants.Resource.E_DataType.ItemSetOptionData.ToString();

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
