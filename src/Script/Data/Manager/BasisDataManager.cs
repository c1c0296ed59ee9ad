/*
 * Loads two tables of basic settings and serves them by BasisType. Each row's text is converted
 * once at load, by the unit its BasisType declares, into a bool, a string or an int, and stored
 * boxed. The detail table adds a seq level so one type can hold several values. Getters log on a
 * unit mismatch or a missing key and fall back to false, zero or an empty string.
 */
using System;
using System.Collections.Generic;
using Assets.src.datas;
using Script.Data.DNData;
using Script.Data.Enum;
using Script.Data.Manager.Base;
using Script.GameSystem.Manager;
using UnityEngine;

namespace Script.Data.Manager
{
    public class BasisDataManager : BaseDataManager<BasisDataManager>
    {
        private Dictionary<BasisType, IConvertible> basisDataDic;
        private Dictionary<BasisType, Dictionary<int, IConvertible>> basisDetailDataDic;

        #region property

        #endregion

        #region method

        protected override void setLoadEvent()
        {
            // The base table is registered at order 1 and the detail table at 2, so the detail
            // read runs after the base read.
            _setLoadEvent( this.readBasisData, 1 );
            _setLoadEvent( this.readBasisDetailData, 2 );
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
            if( this.basisDataDic != null )
            {
                this.basisDataDic.Clear();
            }

            if( this.basisDetailDataDic != null )
            {
                this.basisDetailDataDic.Clear();
            }
        }

        protected override void clearCachedData()
        {
        }

        /// <summary>
        /// A null table leaves existing entries untouched. progress is i / count before each row,
        /// so with four rows it reports 0, 0.25, 0.5 and 0.75 and never reaches 1 here. Rows whose
        /// id has no BasisType, and repeated ids after the first, are logged and skipped.
        /// </summary>
        private void readBasisData( ref float progress )
        {
            List<BasisData> helperList = SQLiteManager.Instance.GameDatabase.ReadTable<BasisData>();
            if( helperList == null )
            {
                return;
            }

            int count = helperList.Count;
            if( this.basisDataDic == null )
            {
                this.basisDataDic = new Dictionary<BasisType, IConvertible>( count );
            }

            this.basisDataDic.Clear();

            for( int i = 0; i < count; ++i )
            {
                progress = (float) i / count;

                if( helperList[i] == null )
                {
                    continue;
                }

                BasisType basisType = BasisType.GetByKey( helperList[i].id );

                if( basisType == null )
                {
                    Debug.LogError( "BasisType을 찾을수 없음 id: " + helperList[i].id );
                    continue;
                }

                if( this.basisDataDic.ContainsKey( basisType ) )
                {
                    Debug.LogError( "BasisData에 id가 겹침 id: " + helperList[i].id );
                    continue;
                }

                // Units other than boolean, string or integer fall through all three branches, so
                // such a row is not stored and later lookups log it as missing.
                if( basisType.Data_Unit == DataUnit.BOOLEAN )
                {
                    // Only the exact text "0" reads as false; any other text, such as "1" or
                    // "false", reads as true.
                    this.basisDataDic.Add( basisType, helperList[i].data != "0" );
                }
                else if( basisType.Data_Unit == DataUnit.STRING )
                {
                    this.basisDataDic.Add( basisType, helperList[i].data );
                }
                else if( basisType.Data_Unit.IsInteger )
                {
                    // int.Parse throws on text that is not an integer, and that exception aborts
                    // the whole load in DataReader.Load.
                    this.basisDataDic.Add(basisType, int.Parse( helperList[i].data ) );
                }
            }
        }

        /// <summary>
        /// Uses the same conversion as readBasisData. The first row for each type creates its inner
        /// dictionary, and a repeated seq under one type is logged and skipped while its other seq
        /// values are kept.
        /// </summary>
        private void readBasisDetailData( ref float progress )
        {
            List<BasisDetailData> helperList = SQLiteManager.Instance.GameDatabase.ReadTable<BasisDetailData>();
            if( helperList == null )
            {
                return;
            }

            int count = helperList.Count;
            if( this.basisDetailDataDic == null )
            {
                this.basisDetailDataDic = new Dictionary<BasisType, Dictionary<int, IConvertible>>( count );
            }

            this.basisDetailDataDic.Clear();

            for( int i = 0; i < count; ++i )
            {
                progress = (float) i / count;

                if( helperList[i] == null )
                {
                    continue;
                }

                BasisType basisType = BasisType.GetByKey( helperList[i].id );
                if( basisType == null )
                {
                    Debug.LogError( "BasisType을 찾을수 없음 id: " + helperList[i].id );
                    continue;
                }

                if( !this.basisDetailDataDic.ContainsKey( basisType ) )
                {
                    this.basisDetailDataDic.Add( basisType, new Dictionary<int, IConvertible>() );
                }

                if( this.basisDetailDataDic[basisType].ContainsKey( helperList[i].seq ) )
                {
                    Debug.LogError( "BasisDetailData에 seq가 겹침 seq: " + helperList[i].seq );
                    continue;
                }

                if( basisType.Data_Unit == DataUnit.BOOLEAN )
                {
                    this.basisDetailDataDic[basisType].Add( helperList[i].seq, helperList[i].data != "0" );
                }
                else if( basisType.Data_Unit == DataUnit.STRING )
                {
                    this.basisDetailDataDic[basisType].Add( helperList[i].seq, helperList[i].data );
                }
                else if( basisType.Data_Unit.IsInteger )
                {
                    this.basisDetailDataDic[basisType].Add(helperList[i].seq, int.Parse( helperList[i].data ) );
                }
            }
        }

        /// <summary>
        /// The unit check only logs, and the lookup still runs. A missing type logs again and gives
        /// false. Unboxing needs the stored value to be a bool, so this overload fits only boolean
        /// types.
        /// </summary>
        public bool GetBool( BasisType basisType )
        {
            if( basisType.Data_Unit != DataUnit.BOOLEAN )
            {
                Constants.LogError( "기초 데이터 잘못된 사용 ", basisType );
            }

            return this.isContainsKey( basisType ) && (bool) this.basisDataDic[basisType];
        }

        public int GetInt( BasisType basisType )
        {
            if( !basisType.Data_Unit.IsInteger  )
            {
                Constants.LogError("기초 데이터 잘못된 사용 ", basisType);
            }

            // Unboxing to int requires the stored object to be an int, which the integer branch of
            // the reader produces.
            return this.isContainsKey( basisType ) ? (int) this.basisDataDic[basisType] : 0;
        }

        public string GetString( BasisType basisType )
        {
            if( basisType.Data_Unit != DataUnit.STRING  )
            {
                Constants.LogError( "기초 데이터 잘못된 사용 ", basisType );
            }

            return this.isContainsKey( basisType ) ? (string) this.basisDataDic[basisType] : string.Empty;
        }

        /// <summary>
        /// Detail lookup by type and seq. Each missing level logs, and the result falls back to
        /// false.
        /// </summary>
        public bool GetBool( BasisType basisType, int seq )
        {
            if( basisType.Data_Unit != DataUnit.BOOLEAN )
            {
                Constants.LogError("기초 데이터 잘못된 사용 ", basisType);
            }

            return this.isContainsKey( basisType, seq ) && (bool) this.basisDetailDataDic[basisType][seq];
        }

        public int GetInt( BasisType basisType, int seq )
        {
            if( !basisType.Data_Unit.IsInteger )
            {
                Constants.LogError("기초 데이터 잘못된 사용 ", basisType);
            }

            return this.isContainsKey( basisType, seq ) ? (int) this.basisDetailDataDic[basisType][seq] : 0;
        }

        public string GetString( BasisType basisType, int seq )
        {
            if( basisType.Data_Unit != DataUnit.STRING )
            {
                Constants.LogError("기초 데이터 잘못된 사용 ", basisType);
            }

            return this.isContainsKey( basisType, seq ) ? (string) this.basisDetailDataDic[basisType][seq] : string.Empty;
        }

        /// <summary>
        /// Requires readBasisData to have run, since it reads basisDataDic directly.
        /// </summary>
        private bool isContainsKey( BasisType basisType )
        {
            if( this.basisDataDic.ContainsKey( basisType ) )
            {
                return true;
            }

            Constants.LogError( "기초 데이터 잘못된 BasisType ", basisType );
            return false;
        }

        /// <summary>
        /// Logs which level is missing: the seq under a known type, or the type itself with its
        /// HasDetail flag.
        /// </summary>
        private bool isContainsKey( BasisType basisType, int seq )
        {
            if ( this.basisDetailDataDic.ContainsKey( basisType ) )
            {
                if( this.basisDetailDataDic[basisType].ContainsKey( seq ) )
                {
                    return true;
                }

                Constants.LogError( basisType, ": 잘못된 seq ", seq );
            }
            else
            {
                Constants.LogError( "기초 상세 데이터 잘못된 BasisType ", basisType, "hasDetail: ", basisType.HasDetail );
            }

            return false;
        }
        #endregion
    }
}
