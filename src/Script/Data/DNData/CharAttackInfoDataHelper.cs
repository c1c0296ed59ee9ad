/*
 * Maps one raw row of character attack settings: collider scale, distance range, angle, damage
 * count and delay. attack_id and attack_level form the key, and CharAttackInfoDataManager nests
 * the rows by id, then by level.
 */
using Assets.src.datas;

namespace Script.Data.DNData
{
    public class CharAttackInfoDataHelper : Assets.src.datas.DNData
    {
        public int attack_id;
        public byte attack_level;
        public float collider_scale;
        public float min_distance;
        public float max_distance;
        public float angle;
        public byte damage_count;
        public float damage_delay_time;

        private readonly string[] primaryKey = new string[] { "attack_id", "attack_level" };
        private readonly string tableName = Constants.Resource.E_DataType.CharAttackInfoData.ToString();

        public override string[] getPrimaryKey()
        { return this.primaryKey; }

        public override string getTableName()
        { return this.tableName; }
    }
}
