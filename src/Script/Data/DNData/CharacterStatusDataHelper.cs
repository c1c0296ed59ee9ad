/*
 * Describes one row of the character status table, with stat columns for a job and level; the
 * table name is the name of the CharStatusData enum value.
 */
namespace Script.Data.DNData
{
    public class CharacterStatusDataHelper : global::Assets.src.datas.DNData
    {
        public byte job;
        public short level;
        public int str;
        public int inte;
        public int dex;
        public int con;
        public int accuracy;
        public int dodge;
        public int cri_per;
        public int cri_damage_per;
        public int exppoint;

        /// <summary>
        /// Rows are keyed by the pair of job and level, named after those fields.
        /// </summary>
        private readonly string[] primaryKey = new string[] { "job", "level" };
        private readonly string tableName = Constants.Resource.E_DataType.CharStatusData.ToString();

        public CharacterStatusDataHelper() { }

        /// <summary>
        /// Returns the stored array itself, so changing its elements changes the key for every
        /// later call.
        /// </summary>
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
