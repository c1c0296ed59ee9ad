/*
 * Row type for the monster skill table keyed by mskill_id; MonsterSkillData turns each row into
 * typed values.
 */
namespace Script.Data.DNData
{
	public class MonsterSkillDataHelper : Assets.src.datas.DNData
	{
		public int mskill_id;

		public string name;

		public short damage;

		/// <summary>
		/// Separator-delimited list of floats; MonsterSkillData parses each entry with the
		/// invariant culture, so a decimal point, not a comma, is expected.
		/// </summary>
		public string power_divide;

		public string skill_effect_name;

		public string skill_idle_name;

		public string skill_idle_effect;

		public float idle_duration;

		public float skill_duration;

		public float min_area_distance;

		public float max_area_distance;

		public float state_rate;

		/// <summary>
		/// This and the following byte flags count as true only when exactly 1.
		/// </summary>
		public byte down_attack;

		public byte burn;

		public byte frozen;

		public byte slow;

		public byte stun;

		public byte down;

		public byte effect_exit;

		public float effect_exit_time;

		public float move_duration;

		public float move_speed;

		public float move_delay;


		private readonly string[] primaryKey = new string[]
		{
			"mskill_id"
		};

		private readonly string tableName = Constants.Resource.E_DataType.MonsterSkillData.ToString();

		public MonsterSkillDataHelper()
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
