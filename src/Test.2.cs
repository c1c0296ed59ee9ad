/*
 * DNData record holding a user id and name, mapped to the table named Test.
 */
using Assets.src.datas;

public class Test : DNData
{
		public int user_id;

		public string user_name;

		/// <summary>
		/// Leaves user_id at 0 and user_name null until they are assigned.
		/// </summary>
		public Test()
		{
		}

		public Test(int user_id, string user_name)
		{
				this.user_id = user_id;
				this.user_name = user_name;
		}
		
		public override string[] getPrimaryKey()
		{
				return new string[] { string.Empty };
		}
		public override string getTableName()
		{
				return "Test";
		}
}
