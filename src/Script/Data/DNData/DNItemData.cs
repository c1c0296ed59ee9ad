/*
 * Holds one row of the item table, keyed by item_id. The table name comes from the ItemData data
 * type, and the rows feed the Item class and its subclasses.
 */
namespace Script.Data.DNData
{
    public class DNItemData : Assets.src.datas.DNData
    {
        public int item_id;
        public int group_id;
        public string icon;
        public byte item_type;
        public byte item_job;
        public byte item_grade;
        public byte item_gender;
        public short level;
        public int name_id;
        public int description_id;
        /// <summary>
        /// Item uses value1_min as minValue and value2_max as maxValue. BeautyItem and FoodItem
        /// read value1_min as hair colour and food experience.
        /// </summary>
        public short value1_min;
        public short value1_max;
        public short value2_min;
        public short value2_max;
        public int sell_gold;
        public byte box_type;
        public byte need_inven_count;

        /// <summary>
        /// getPrimaryKey returns this same array every time, so callers share one instance.
        /// </summary>
        private readonly string[] primaryKey = new string[] { "item_id" };
        private readonly string tableName = Constants.Resource.E_DataType.ItemData.ToString();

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
