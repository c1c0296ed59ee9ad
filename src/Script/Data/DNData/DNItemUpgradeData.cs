/*
 * Holds one row of the item upgrade table. It is looked up by option position, item level and
 * grade group together.
 */
namespace Script.Data.DNData
{
    public class DNItemUpgradeData : Assets.src.datas.DNData
    {
        public byte item_option_pos;
        public short item_level;
        public byte item_grade_group;
        /// <summary>
        /// Ten separate columns, one for each upgrade step from 1 to 10; no array or indexer covers
        /// them here.
        /// </summary>
        public short upgrade1;
        public short upgrade2;
        public short upgrade3;
        public short upgrade4;
        public short upgrade5;
        public short upgrade6;
        public short upgrade7;
        public short upgrade8;
        public short upgrade9;
        public short upgrade10;

        private readonly string[] primaryKey = new string[] { "item_option_pos", "item_level", "item_grade_group" };
        private readonly string tableName = Constants.Resource.E_DataType.ItemUpgradeData.ToString();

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
