/*
 * Describes one row of the monster status table, keyed by monster_grade and level. The table name
 * is the name of the MonsterStatusData enum value.
 */
using Assets.src.datas;

namespace Script.Data.DNData
{
	public class EnemyStatusDataHelper : Assets.src.datas.DNData
	{
		readonly string[] primaryKey = { "monster_grade", "level" };
		readonly string tableName = Constants.Resource.E_DataType.MonsterStatusData.ToString();
		public byte monster_grade;
		public byte level;
		public int min_damage;
		public int max_damage;
		public int defence;
		public int health;
		
		public override string[] getPrimaryKey ()
		{
			return primaryKey;
		}
		
		public override string getTableName ()
		{
			return tableName;
		}
	}
}
