/*
 * Maps one row of the league reward table. Each row describes one gift, given by its type, value,
 * option and item count, for a place in a league grade.
 */
using Assets.src.datas;

namespace Script.Data.DNData
{
    /// <summary> 리그 보상 테이블 </summary>
    public class LeagueRewardData : Assets.src.datas.DNData
    {
        #region 멤버변수

        public int league_no;					// 리그 번호 
		public byte league_grade;				// 리그 세부단계 
		public byte ranking;					// 리그 순위 
		public byte seq;							// 시퀀스 
		public byte gift_type;
		public int gift;
		public byte gift_option;
		public short item_count;
		
		/// <summary>
		/// The key uses four columns, so one league, grade and ranking can hold several reward rows
		/// that differ only by seq.
		/// </summary>
		readonly string[] primaryKey = {"league_no","league_grade","ranking", "seq"};
		readonly string tableName = Constants.Resource.E_DataType.LeagueRewardData.ToString();
		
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
