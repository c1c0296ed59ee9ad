/*
 * Maps one row of the basis table, keyed by id alone, with its value kept as text.
 * BasisDataManager converts data by the unit of the matching BasisType, not by data_unit.
 */
using Assets.src.datas;
using UnityEngine;

namespace Script.Data.DNData
{
    public class BasisData : Assets.src.datas.DNData
    {
        public int id;
        public byte data_unit;
        public string data;

        private readonly string[] primaryKey = new string[] { "id" };
        private readonly string tableName = Constants.Resource.E_DataType.BasisData.ToString();

        public override string[] getPrimaryKey()
        { return this.primaryKey; }

        public override string getTableName()
        { return this.tableName; }

        public override string ToString()
        {
            return "id:" + this.id + ", data_Unit:" + this.data_unit + ", data:" + this.data;
        }
    }
}
