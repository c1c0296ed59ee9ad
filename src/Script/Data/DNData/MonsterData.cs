/*
 * Row type for the monster table keyed by monster_id; MonsterInfoData copies its name id, prefab,
 * group name and icon.
 */
namespace Script.Data.DNData
{
    public class MonsterData : Assets.src.datas.DNData
    {
        public int monster_id;

        public int name_id;

        public string monster_group_name;

        public string prefab_name;

        public string icon;

        private readonly string[] primaryKey = new string[]
        {
            "monster_id"
        };

        /// <summary>
        /// The table name is the enum member's name as text, so renaming that member changes the
        /// name this type reports.
        /// </summary>
        private readonly string tableName = Constants.Resource.E_DataType.MonsterData.ToString();

        public MonsterData()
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
