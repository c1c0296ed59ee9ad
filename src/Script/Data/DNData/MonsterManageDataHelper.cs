namespace Script.Data.DNData
{
    /// <summary>
    /// One placement row: which monster appears at which position in a given chapter, stage and
    /// quest mode.
    /// </summary>
    public class MonsterManageDataHelper : Assets.src.datas.DNData
    {
        /// <summary>
        /// 챕터
        /// </summary>
        public byte chapt;

        /// <summary>
        /// 스테이지
        /// </summary>
        public byte stage;

        /// <summary>
        /// 퀘스트 모드
        /// </summary>
        public byte quest_mode;

        /// <summary>
        /// 스테이지 발생 위치
        /// </summary>
        public short monster_position;

        /// <summary>
        /// 몬스터 ID
        /// </summary>
        public int monster_id;

        /// <summary>
        /// 몬스터 타입
        /// </summary>
        public byte monster_grade;

        /// <summary>
        /// 몬스터 레벨
        /// </summary>
        public short monster_level;

        /// <summary>
        /// 몬스터 AI
        /// </summary>
        public short monster_ai;

        /// <summary>
        /// No primary key is declared, so several rows may share chapter, stage and position.
        /// </summary>
        private readonly string[] primaryKey = new string[0];

        /// <summary>
        /// The table name comes from the enum member's name.
        /// </summary>
        private readonly string tableName = Constants.Resource.E_DataType.MonsterManageData.ToString();

        public MonsterManageDataHelper()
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
