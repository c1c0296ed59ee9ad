/*
 * Colosseum league table manager built on BaseDataManager's lifecycle. preLoad is the only hook
 * that makes a call, and it routes to readLeagueGroupRateTable.
 */
using Script.Data.DNData;
using Script.Data.Manager.Base;
using Assets.src.datas;

namespace Script.Data.Manager
{
    /// <summary> 콜로세움 리그 테이블 매니저 </summary>
    public class LeagueDataManager : BaseDataManager<LeagueDataManager>
    {
        public LeagueDataManager()
            : base()
        {
        }

        protected override void setLoadEvent()
        {
        }

        /// <summary>
        /// Runs the group rate table reader during preload.
        /// </summary>
        protected override void preLoad()
        {
            readLeagueGroupRateTable();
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

        // 리그 티어 롤링 비율 
        private void readLeagueGroupRateTable()
        {
        }
    }
}
