/*
 * Maps one raw row of the main mission table. The row holds the mission's ids, type, completion
 * value and four reward slots. MainMissionData packs each slot into a DGiftObject.
 */
using UnityEngine;
using Assets.src.datas;
using Script.Data.Enum;

namespace Script.Data.DNData
{
    public class MainMissionDataHelper : Assets.src.datas.DNData
    {
		#region 멤버변수

		public int main_mission_id ;
		public int name_id ;
		public int description_id ;
		public int seq ;
		public byte main_mission_type ;
		public int main_mission_comp ;
		/// <summary>
		/// Each numbered slot is four columns: gift type, gift value, gift option and item count.
		/// </summary>
		public byte gift_type1 ;
		public int 	gift1 ;
		public byte gift_option1 ;
		public short 	item_count1 ;
		public byte gift_type2 ;
		public int 	gift2 ;
		public byte gift_option2 ;
		public short 	item_count2 ;
		public byte gift_type3 ;
		public int 	gift3 ;
		public byte gift_option3 ;
		public short 	item_count3 ;
		public byte gift_type4 ;
		public int 	gift4 ;
		public byte gift_option4 ;
		public short 	item_count4 ;

		/// <summary>
		/// The table name is taken from E_DataType.MainMissionData, not from this class's own name.
		/// </summary>
		readonly string[] primaryKey = {"main_mission_id"};
		readonly string tableName = Constants.Resource.E_DataType.MainMissionData.ToString();
		
		#endregion	//멤버변수
		
		#region 프로퍼티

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
