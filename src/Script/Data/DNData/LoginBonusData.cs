/*
 * Maps one row of the attendance reward table. Each row is a day within a yymm period, with a
 * gift, its option and count, and a vip_grade. The gift type is turned into E_GiftType on first
 * use.
 */
using Assets.src.datas;
using Script.Data.Enum;

namespace Script.Data.DNData
{
    /// <summary> 출석 보상 </summary>
    public class LoginBonusData : Assets.src.datas.DNData {

		#region 멤버변수

		public byte 		        id;
		public string               yymm;
        public byte                 day;
		public byte 		        gift_type;
		public int            		gift;
		public short 	        	gift_option;
		public short                item_count;
		public short 	        	vip_grade;

        /// <summary>
        /// Cached enum form of gift_type, filled by GetGiftType.
        /// </summary>
        Script.Data.Enum.E_GiftType e_giftType;

		/// <summary>
		/// Rows are read by id alone; LoginBonusDataManager groups them into periods through yymm.
		/// </summary>
		readonly string[] primaryKey = {"id"};
		readonly string tableName = Constants.Resource.E_DataType.LoginBonusData.ToString();
		
		#endregion	//멤버변수
		
		#region 프로퍼티

        public Script.Data.Enum.E_GiftType GetGiftType
        {
            get
            {
                // Zero means "not converted yet". A gift_type whose enum value is 0 is therefore
                // converted again on each access, with the same result.
                if (e_giftType == 0)
                {
                    e_giftType = Constants.ToEnum<Script.Data.Enum.E_GiftType>(gift_type);
                }
                return e_giftType;
            }
        }

		public override string[] getPrimaryKey()
        {
            return primaryKey;
        }

        public override string getTableName()
        {
            return tableName;
        }
		
		#endregion	//프로퍼티
	}
}
