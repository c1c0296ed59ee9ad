using System;

namespace Script.Data.DNData
{
    /// <summary>
    /// One roulette slot per byte id; gift_type 1 marks entries whose gift IDs are preloaded as
    /// items.
    /// </summary>
    public class RouletteData : Assets.src.datas.DNData
    {
        public byte id; //룰렛 ID
        public byte gift_type; //아이템 타입 ( 0 : 골드, 1 : 보석 등... )
        public int gift; //아이템 아이디
        public byte gift_option; //아이템 옵션
        public short item_count; //아이템 갯수
        public byte effect_type; //결과 연출 타입

        readonly string[] primaryKey = new string[] { "id" };
        readonly string tableName = Constants.Resource.E_DataType.RouletteData.ToString();

        public RouletteData() : base() { }

        public override string[] getPrimaryKey()
        {
            return this.primaryKey;
        }

        public override String getTableName()
        {
            return this.tableName;
        }
    }
}
