/*
 * Holds one row of the fixed item option table. It is keyed by item_id and maps an item to two
 * option type bytes.
 */
namespace Script.Data.DNData
{
    public class DNItemOptionFixData : Assets.src.datas.DNData
    {
        public int item_id;
        /// <summary>
        /// The two option types are raw bytes; nothing here converts them into option objects.
        /// </summary>
        public byte item_option_type1;
        public byte item_option_type2;

        private readonly string[] primaryKey = new string[] { "item_id" };
        private readonly string tableName = Constants.Resource.E_DataType.ItemOptionFixData.ToString();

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
