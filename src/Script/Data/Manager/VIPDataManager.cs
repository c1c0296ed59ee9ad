/*
 * Builds lookup tables for VIP levels from two database tables and answers queries by level. The
 * grade read fills the grade map and, from the same rows, the reward map, and tracks the highest
 * level. The benefits read groups benefit rows into one VIPBenefitsData per level. Both reads are
 * registered as load events with the base manager and report progress through their ref argument.
 * clearData empties all three maps and resets the maximum, and the getters return null or an empty
 * list until a read has filled them.
 */
using System.Collections.Generic;
using Script.Data.DNData;
using Script.Data.Enum;
using Script.Data.Manager.Base;
using Script.Data.VIP;

namespace Script.Data.Manager
{
    /// <summary>
    /// VIP grades (exp per level and level rewards) and the benefits of each level, read from the
    /// database by the load queue.
    /// </summary>
    public class VIPDataManager : BaseDataManager<VIPDataManager>
    {
        private Dictionary<int, VIPGradeData> vipGradeDataDic;
        /// <summary>
        /// Filled in step with the grade map from the same rows, so both maps hold the same levels.
        /// </summary>
        private Dictionary<int, VIPRewardData> vipRewardDataDic;
        /// <summary>
        /// Created on the first benefits read, apart from the other two maps.
        /// </summary>
        private Dictionary<int, VIPBenefitsData> vipBenefitsDataDic;
        private int vipMaxLevel;

        #region property

        /// <summary>
        /// The highest level in the grade table, 0 before it is read.
        /// </summary>
        public int VIPMaxLevel
        {
            get { return vipMaxLevel; }
        }
        #endregion

        #region method

        protected override void setLoadEvent()
        {
            _setLoadEvent( this.readVIPGradeData, 1 );
            _setLoadEvent( this.readVIPBenefitsData, 1 );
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
            // The null checks cover a manager whose reads never ran, or whose tables came back
            // null before any map was created.
            if( vipGradeDataDic != null )
            {
                vipGradeDataDic.Clear();
            }

            if( vipRewardDataDic != null )
            {
                vipRewardDataDic.Clear();
            }

            if( vipBenefitsDataDic != null )
            {
                vipBenefitsDataDic.Clear();
            }

            vipMaxLevel = 0;
        }

        protected override void clearCachedData()
        {
        }

        private void readVIPGradeData( ref float progress )
        {
            List<VIPGradeData> dataList = SQLiteManager.Instance.GameDatabase.ReadTable<VIPGradeData>();
            // A null table returns before any clearing, so every map and the maximum level keep
            // what they held.
            if( dataList == null )
            {
                return;
            }

            int count = dataList.Count;
            // Both maps are created together, and only when the grade map is missing, so the
            // reward map exists whenever the grade map does.
            if( vipGradeDataDic == null )
            {
                vipGradeDataDic = new Dictionary<int, VIPGradeData>( count );
                vipRewardDataDic = new Dictionary<int, VIPRewardData>( count );
            }
            vipGradeDataDic.Clear();
            vipRewardDataDic.Clear();
            // The maximum restarts at 0 on each read; for example, levels 0, 3 and 7 leave it at
            // 7.
            vipMaxLevel = 0;

            for( int i = 0; i < count; ++i )
            {
                // Progress is the share of rows already passed: with 10 rows it runs 0, 0.1 and so
                // on up to 0.9.
                progress = (float) i / count;

                if( dataList[i] == null )
                {
                    continue;
                }

                int vipLevel = dataList[i].VIPLevel;
                // On a repeated level the first row wins; the later row is logged and gets neither
                // a grade nor a reward entry.
                if( vipGradeDataDic.ContainsKey( vipLevel ) )
                {
                    Constants.LogError( "겹치는 데이터가 존재합니다 vip_level = ", vipLevel );
                    continue;
                }

                vipGradeDataDic.Add( vipLevel, dataList[i] );
                vipRewardDataDic.Add( vipLevel, new VIPRewardData( dataList[i] ) );

                if( vipLevel > vipMaxLevel )
                {
                    vipMaxLevel = vipLevel;
                }
            }
        }

        private void readVIPBenefitsData( ref float progress )
        {
            List<VIPBenefitsDataHelper> dataList = SQLiteManager.Instance.GameDatabase.ReadTable<VIPBenefitsDataHelper>( "benefits_type", true );
            if( dataList == null )
            {
                return;
            }

            int count = dataList.Count;
            if( vipBenefitsDataDic == null )
            {
                vipBenefitsDataDic = new Dictionary<int, VIPBenefitsData>();
            }
            vipBenefitsDataDic.Clear();

            for( int i = 0; i < count; ++i )
            {
                progress = (float) i / count;

                if( dataList[i] == null )
                {
                    continue;
                }

                int vipLevel = dataList[i].vip_level;
                // A key with no matching VIPBenefitsType is logged, and its row is dropped.
                VIPBenefitsType type = VIPBenefitsType.GetByKey( dataList[i].benefits_type );
                if( type == null )
                {
                    Constants.LogError( "VIPBenefitsType을 찾을수 없음 benefits_type: ", dataList[i].benefits_type );
                    continue;
                }

                // A level's entry appears with its first valid row, so a level whose rows all have
                // unknown types gets no entry, and GetVIPBenefitsData returns null for it.
                if( !vipBenefitsDataDic.ContainsKey( vipLevel ) )
                {
                    vipBenefitsDataDic.Add( vipLevel, new VIPBenefitsData( vipLevel ) );
                }

                // A second row with the same level and type is logged, and AddBenefits keeps the
                // first value.
                if( !vipBenefitsDataDic[vipLevel].AddBenefits( type, dataList[i].benefits_value ) )
                {
                    Constants.LogError( "겹치는 데이터가 존재합니다 vip_level = ", vipLevel, ", benefits_type = ", type );
                }
            }
        }

        /// <summary>
        /// Null for a level the table does not have.
        /// </summary>
        public VIPGradeData GetVIPGradeData( int vipLevel )
        {
            if( vipGradeDataDic == null || !vipGradeDataDic.ContainsKey( vipLevel ) )
            {
                return null;
            }

            return vipGradeDataDic[vipLevel];
        }

        /// <summary>
        /// Every grade from the lowest level up, as a new list.
        /// </summary>
        public List<VIPGradeData> GetVIPGradeDataList()
        {
            List<VIPGradeData> list = new List<VIPGradeData>();
            if( vipGradeDataDic == null )
            {
                return list;
            }

            list.AddRange( vipGradeDataDic.Values );
            // Dictionary order is not defined, so the copy is sorted by level. The list is new,
            // but its rows are the stored objects, so changing a row changes the manager's data.
            list.Sort( ( x, y ) => x.VIPLevel.CompareTo( y.VIPLevel ) );
            return list;
        }

        /// <summary>
        /// Null for a level with no rewards row.
        /// </summary>
        public VIPRewardData GetVIPRewardData( int vipLevel )
        {
            if( vipRewardDataDic == null || !vipRewardDataDic.ContainsKey( vipLevel ) )
            {
                return null;
            }

            return vipRewardDataDic[vipLevel];
        }

        /// <summary>
        /// Null for a level that gives no benefits.
        /// </summary>
        public VIPBenefitsData GetVIPBenefitsData( int vipLevel )
        {
            if( vipBenefitsDataDic == null || !vipBenefitsDataDic.ContainsKey( vipLevel ) )
            {
                return null;
            }

            return vipBenefitsDataDic[vipLevel];
        }
        #endregion
    }
}
