/*
 * Holds one quest table row as public fields and reports its table name and primary key; QuestData
 * copies these raw values into read-only, typed form.
 */
using Assets.src.datas;

namespace Script.Data.DNData
{
	public class QuestDataHelper : Assets.src.datas.DNData
	{
		public int quest_id;
		public byte chapt_no;
		public byte stage_no;
		public byte quest_mode;
		public short recommand_level;
		public int action_point;
		public int battle_point;
		public int pre_quest_id1;
		public int pre_quest_id2;
		public int name_id;
		public int description_id;
		public int exppoint;
		public int gold;
		public short star_time2;
		public short star_time3;
		public int challenge_hp_permili;
		public int challenge_attack_count;
		public int mission_gold;
		public int mission_hard_dia;
		public byte job_drop;

		/// <summary>
		/// Rows are keyed by quest_id alone; getPrimaryKey hands out this same array instance
		/// rather than a copy.
		/// </summary>
		private readonly string[] primaryKey = new string[]
		{
			"quest_id"
		};

		private readonly string tableName = Constants.Resource.E_DataType.QuestData.ToString ();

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
