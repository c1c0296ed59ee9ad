/*
 * Describes one row of the story book table as public fields that the database reader fills, and
 * gives the base data class this table's name and its key column.
 */
using static Constants.Resource;

namespace Script.Data.DNData
{
	public class StoryBookDataHelper : Assets.src.datas.DNData
	{
		public int book_no;
		public byte chapt;
		public byte page;
		public int title_id;
		public int sub_title_id;
		public int contents_id;
		public byte open_type;
		public int open_comp;
		private readonly string[] primaryKey = { "book_no" };
		private readonly string tableName = E_DataType.StoryBookData.ToString();
		#region 1. 멤버 변수

		#endregion
		#region 2. 생성자

		#endregion
		#region 3. 멤버 함수

		public override string[] getPrimaryKey()
		{
			return primaryKey;
		}

		public override string getTableName()
		{
			return tableName;
		}

		#endregion
	}
}
