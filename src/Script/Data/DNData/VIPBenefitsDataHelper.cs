namespace Script.Data.DNData
{
    /// <summary>
    /// One row of the VIP benefits table: one benefit (a VIPBenefitsType key) of one VIP level and
    /// its value. A level lists all the benefits it gives, not only the new ones.
    /// </summary>
    public class VIPBenefitsDataHelper : Assets.src.datas.DNData
    {
        public byte vip_level;
        public byte benefits_type;
        public int benefits_value;

        private readonly string[] primaryKey = new string[] { "vip_level", "benefits_type" };
        private readonly string tableName = Constants.Resource.E_DataType.VipBenefitsData.ToString();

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
