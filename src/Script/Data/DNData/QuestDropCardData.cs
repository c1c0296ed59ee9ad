/*
 * Maps one row of the quest drop card table, keyed by quest ID plus sequence, and turns its gift
 * fields into a gift object. The table name is the text of the matching data-type enum member.
 */
using System;

namespace Script.Data.DNData
{
    public class QuestDropCardData: Assets.src.datas.DNData
    {
        public int quest_id; //퀘스트 ID.
        public short seq; //순번 (정렬값)
        public byte gift_type; //아이템 타입
        public int gift; //아이템 ID
        public byte gift_option; //아이템 옵션
        public short item_count; //아이템 개수
        public byte display; //정렬값

        private byte elite_boss;

        private short prob;

        private short mission_prob;

        readonly string[] primaryKey = new string[] { "quest_id", "seq" };
        readonly string tableName = Constants.Resource.E_DataType.QuestDropCardData.ToString();

        public QuestDropCardData() : base() { }

        public override string[] getPrimaryKey()
        {
            return this.primaryKey;
        }

        public override String getTableName()
        {
            return this.tableName;
        }

        /// <summary>
        /// Returns a new gift object on every call, built from the row's type, ID, option and
        /// count.
        /// </summary>
        public DGiftObject GetGiftObject()
        {
            return new DGiftObject(false, gift_type, gift, gift_option, item_count);
        }
    }
}
