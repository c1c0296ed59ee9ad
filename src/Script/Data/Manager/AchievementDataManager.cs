/*
 * Loads the achievement table into a dictionary keyed by achievement id, then answers lookups by
 * id and lists by category. Reading is registered through the base class at order 1. clearData
 * empties the dictionary when the manager loading scene is loaded again.
 */
using Script.Data.Achieve;
using Script.Data.DNData;
using Script.Data.Enum;
using Script.Data.Manager.Base;
using System;
using System.Collections.Generic;


namespace Script.Data.Manager
{
    public class AchievementDataManager : BaseDataManager<AchievementDataManager>
    {
        #region field

        private Dictionary<int, AchievementData> achieveDataDic;
        #endregion

        #region method
        protected override void setLoadEvent()
        {
            _setLoadEvent( this.readAchieveData, 1 );
        }
        protected override void preLoad()
        { }

        protected override void addEvent()
        { }
        protected override void removeEvent()
        { }
        protected override void clearData()
        {
            if ( achieveDataDic != null )
            {
                achieveDataDic.Clear();
            }
        }

        protected override void clearCachedData()
        { }

        /// <summary>
        /// Does not set progress. A null table leaves current entries untouched; otherwise the
        /// dictionary is rebuilt and null rows are skipped. For a repeated achieve_id the first row
        /// is kept and each later one is only logged.
        /// </summary>
        private void readAchieveData( ref float progress )
        {
            List<AchievementDataHelper> helperList = SQLiteManager.Instance.GameDatabase.ReadTable<AchievementDataHelper>();

            if ( helperList == null )
            {
                return;
            }

            if ( achieveDataDic == null )
            {
                achieveDataDic = new Dictionary<int, AchievementData>( helperList.Count );
            }
            achieveDataDic.Clear();

            for ( int i = 0; i < helperList.Count; i++ )
            {
                if ( helperList[i] == null )
                {
                    continue;
                }
                if ( achieveDataDic.ContainsKey( helperList[i].achieve_id ) )
                {
                    Constants.LogError( "겹치는 값이 존재합니다 : achieve_id = ", helperList[i].achieve_id );
                }
                else
                {
                    achieveDataDic.Add( helperList[i].achieve_id, new AchievementData( helperList[i] ) );
                }
            }
        }

        /// <summary>
        /// Must be called after loading; an unknown id gives null instead of throwing.
        /// </summary>
        public AchievementData GetAchievement( int achieveID )
        {
            if ( !achieveDataDic.ContainsKey( achieveID ) )
            {
                return null;
            }

            return achieveDataDic[achieveID];
        }

        /// <summary>
        /// Scans every entry and returns a new list sorted by achieve_id ascending; achieve_order
        /// plays no part in this order.
        /// </summary>
        public List<AchievementData> GetAchievementDataList( E_AchievementCategory category )
        {
            List<AchievementData> list = new List<AchievementData>();
            foreach ( var a in achieveDataDic.Values )
            {
                if ( a.achieve_category == category )
                {
                    list.Add( a );
                }
            }

            list.Sort( ( x, y ) => { return x.achieve_id.CompareTo( y.achieve_id ); } );

            return list;
        }
        #endregion
    }
}
