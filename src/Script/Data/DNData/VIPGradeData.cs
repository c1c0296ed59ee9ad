namespace Script.Data.DNData
{
    /// <summary>
    /// One row of the VIP grade table: a VIP level, the VIP exp needed to go past it, and up to
    /// three rewards given at that level. Field names match the table columns; a reward slot with
    /// gift_type 0 (NONE) is empty.
    /// </summary>
    public class VIPGradeData : Assets.src.datas.DNData
    {
        public byte vip_level;
        public int need_exp;
        public byte gift_type1;
        public int gift1;
        public byte gift_option1;
        public short item_count1;
        public byte gift_type2;
        public int gift2;
        public byte gift_option2;
        public short item_count2;
        public byte gift_type3;
        public int gift3;
        public byte gift_option3;
        public short item_count3;

        private readonly string[] primaryKey = new string[] { "vip_level" };
        private readonly string tableName = Constants.Resource.E_DataType.VipGradeData.ToString();

        public int VIPLevel
        {
            get { return vip_level; }
        }

        public int NeedExp
        {
            get { return need_exp; }
        }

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
