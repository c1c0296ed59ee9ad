/*
 * Holds one raid boss attack pattern row, keyed by pattern ID alone. It carries the animation,
 * tile targeting, random delay ranges, damage and status values, core settings and effect timings.
 * Like the other table rows here, it reports its key columns and table name through the base-class
 * overrides.
 */
using System;

namespace Script.Data.DNData
{
    public class RaidBossPatternData : Assets.src.datas.DNData
    {
        public int pattern_id;
        public string skill_animation;
        public int attack_type;
        public short tile_type;
        public int tile_count;
        /// <summary>
        /// The tile numbers are kept as raw text; nothing here parses them.
        /// </summary>
        public string tile_num;
        public int tile_max_num;
        public int rand_delay;
        public int rand_div;
        public int rand_min;
        public int rand_max;
        public int damage_delay_time;
        public int after_delay_time;
        public int state_type;
        public int state_rate;
        public int damage_rate;

        public int core_delay;
        public int core_level;
        public int core_destroy_damage;
        public int pre_effect_time;
        public string pre_effect;
        public int atk_effect_time;
        public string atk_effect;
        public string core_effect;
        public byte core_buff_type;
        public int core_buff_heal_rate;

        readonly string[] primaryKey = new string[] { "pattern_id" };
        readonly string tableName = Constants.Resource.E_DataType.RaidBossPatternData.ToString();

        public RaidBossPatternData() : base() { }

        public override string[] getPrimaryKey()
        {
            return this.primaryKey;
        }

        public override String getTableName()
        {
            return this.tableName;
        }
    }
}
