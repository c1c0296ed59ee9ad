/*
 * Attendance reward manager that keeps no cached data. Each request reads the game SQLite database
 * directly, so its lifecycle hooks have nothing to load or clear.
 */
using System.Collections.Generic;
using Script.Data.Manager.Base;
using Script.Data.DNData;
using Script.Data;

namespace Script.Data.Manager
{
    /// <summary> 출석 보상 테이블 매니저 </summary>
    public class LoginBonusDataManager : BaseDataManager<LoginBonusDataManager>
    {
        public LoginBonusDataManager()
            : base()
        {
        }

        protected override void setLoadEvent()
        {
        }

        protected override void preLoad()
        { 
        }

        protected override void addEvent()
        {
        }

        protected override void removeEvent()
        {
        }

        protected override void clearData()
        {
        }

        protected override void clearCachedData()
        {
        }

		public LoginBonusData GetLoginBonusData(int id)
		{
            // Reads a single row by its id primary key; the result may be null.
            return SQLiteManager.Instance.GameDatabase.ReadObject<LoginBonusData>(id);
        }

        /// <summary>
        /// Finds the yymm of the given row and returns every row in that period. An unknown id
        /// passes an empty yymm to the query.
        /// </summary>
        public List<LoginBonusData> GetEventPeriodDataList(int id)
        {
            //로그인보너스 기간
            LoginBonusData data = GetLoginBonusData(id);
            string yymm = data == null ? string.Empty : data.yymm;

            return SQLiteManager.Instance.GameDatabase.GetLoginBonusDataYYMM(yymm);
        }
	}
}
