/*
 * Holds one row of the item shop table, keyed by shop_index. It describes a shop entry: where it
 * sits, what it grants, what it costs, and the string parameters and icons that go with it.
 */
namespace Script.Data.DNData
{
    public class DNItemShopData : Assets.src.datas.DNData
    {
        public int shop_index;
        /// <summary>
        /// shop_num, shop_tab and shop_order are separate columns; only shop_index is part of the
        /// key.
        /// </summary>
        public short shop_num;
        public short shop_tab;
        public short shop_order;
        public string icon;
        public int name_id;
        public int description_id;
        public int shop_tab_name_id;
        /// <summary>
        /// gift_type, gift, gift_option, item_count and bonus_item_id describe what the entry
        /// grants.
        /// </summary>
        public byte gift_type;
        public int gift;
        public byte gift_option;
        public short item_count;
        public int bonus_item_id;
        /// <summary>
        /// cost_type, cost, dc_cost, division_dia, division_days and usd are pricing columns stored
        /// as read; nothing here checks them against each other.
        /// </summary>
        public byte cost_type;
        public int cost;
        public int dc_cost;
        public int division_dia;
        public short division_days;
        public float usd;
        public string dia_shop_code;
        public string adbrix_first_time_param;
        public string adbrix_activities_param;
        public string hot_icon;
        public string event_icon;
        public byte active;

        private readonly string[] primaryKey = new string[] { "shop_index" };
        private readonly string tableName = Constants.Resource.E_DataType.ItemShopData.ToString();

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
