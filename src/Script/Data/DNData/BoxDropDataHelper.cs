/*
 * Maps one raw box drop row. item_id and seq together form the key, so one box can list several
 * gifts, and BoxDropData turns each row into a gift object.
 */
using Assets.src.datas;

namespace Script.Data.DNData
{
    public class BoxDropDataHelper : Assets.src.datas.DNData
    {
        public int item_id;
        public short seq;
        public byte gift_type;
        public int gift;
        public byte gift_option;
        public short item_count;

        private readonly string[] primaryKey = new string[] { "item_id", "seq" };
        private readonly string tableName = Constants.Resource.E_DataType.BoxDropData.ToString();

        public override string[] getPrimaryKey()
        { return this.primaryKey; }

        public override string getTableName()
        { return this.tableName; }
    }
}
