/*
 * Row type for the monster AI table: each public field holds one column of a row, and the table
 * name and primary key are exposed through the getTableName and getPrimaryKey overrides.
 */
namespace Script.Data.DNData
{
	public class MonsterAIDataHelper : Assets.src.datas.DNData
	{
		public short monster_ai;

		public byte ai_mode;

		public float cognizance;

		public float area1_distance;

		public float min_attack_distance;

		public float max_attack_distance;

		public float stop_time;

		public float attackable_time;

		public float attack_cool_time;

		public float attack_before_delay;

		public float attack_after_delay;

		public float target_change_time;

		public float damage_cool_down;

		public string throw_object;

		public float skillable_time;

		public int area1_decision_skill;

		public float area2_distance;

		/// <summary>
		/// Kept as one string; MonsterAIData splits it with a caller-given separator and keeps only
		/// numeric entries as skill ids.
		/// </summary>
		public string skill;

		public int area2_decision_skill;

		public float time_check_time;

		public short decision_point;

		/// <summary>
		/// Read as a flag by MonsterAIData, where only the value 1 turns recovery on.
		/// </summary>
		public byte recovery_use;

		public float recovery_speed;

		public short recovery_value;

		public short phase_change;

		public int phase_next_ai;

		private readonly string[] primaryKey = new string[]
		{
			"monster_ai"
		};

		private readonly string tableName = Constants.Resource.E_DataType.MonsterAIData.ToString();

		public MonsterAIDataHelper()
		{
		}


		public override string[] getPrimaryKey()
		{
			return primaryKey;
		}

		public override string getTableName()
		{
			return tableName;
		}
	}
}
