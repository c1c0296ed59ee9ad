/*
 * Row type for the skill table keyed by skill_id; SkillDataManager reads all rows and wraps each
 * in an Active or Passive skill chosen by skill_type, dropping rows with other types or repeated
 * ids.
 */
namespace Script.Data.DNData
{
    public class SkillDataHelper : Assets.src.datas.DNData
    {
        public int skill_id;

        /// <summary>
        /// Converted to E_SkillType; only Active and Passive values produce a skill.
        /// </summary>
        public byte skill_type;

        public string icon;

        public int name_id;

        public int description_id;

        /// <summary>
        /// Becomes the skill's class, which is compared with the current job to decide whether a
        /// skill is listed.
        /// </summary>
        public byte item_job;

        public int need_level;

        public int skill_dam;

        public int casting_time;

        public int monster_limit;

        public int duration;

        public byte monster_down;

        public byte down_atk;

        public byte super_armor;

        public byte stun;

        public byte frozen;

        public byte burn;

        public byte slow;

        public byte party;

        public int pvp_rate;

        public int cooldown_time;

        public int skill_scope;

        public int skill_scope_per;

        public int need_mp;

        public int need_mp_per;

        public int need_mp_dec;

        /// <summary>
        /// Each of the three option slots is looked up as an ItemOptionType; skill text shows plus
        /// times upgrade level (plus 5 at level 3 gives 15), while SkillInfoData adds value on top.
        /// </summary>
        public byte item_option_type1;

        public int value1;

        public int plus1;

        public byte item_option_type2;

        public int value2;

        public int plus2;

        public byte item_option_type3;

        public int value3;

        public int plus3;

        public int upgrade1_desc_id;

        public int upgrade2_desc_id;

        public int upgrade3_desc_id;

        private readonly string[] primaryKey = new string[]
        {
            "skill_id"
        };

        private readonly string tableName = Constants.Resource.E_DataType.SkillData.ToString();

        public SkillDataHelper()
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
