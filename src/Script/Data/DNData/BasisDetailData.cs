/*
 * Maps one row of the basis detail table, where id and seq together form the key, so a single id
 * can carry several text values.
 */
using Assets.src.datas;

namespace Script.Data.DNData
{
    public class BasisDetailData : Assets.src.datas.DNData
    {
        public int id;
        public int seq;
        public string data;

        private readonly string[] primaryKey = new string[] { "id", "seq" };
        private readonly string tableName = Constants.Resource.E_DataType.BasisDetailData.ToString();

        public override string[] getPrimaryKey()
        { return this.primaryKey; }

        public override string getTableName()
        { return this.tableName; }
    }
}
