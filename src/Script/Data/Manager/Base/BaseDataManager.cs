/*
 * Runs the game's table loading in order, one reader per frame. Each data manager registers its
 * reader methods with an order number in Awake through _setLoadEvent, and all readers go into one
 * static list inside DataReader. Load, run as a coroutine, sorts that list, calls each reader,
 * reports progress and yields. A failing reader quits the application and wipes the stored
 * resource keys.
 */
using Script.GameSystem.Manager;
using Script.UI.Title;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Script.Data.Manager.Base
{
    public delegate void LoadingDelegate( ref float progress );

    /// <summary>
    /// Pairs a reader with its order. Contains and Remove use default struct equality, which
    /// compares the delegate and the order, so the same method on the same manager with the same
    /// order is added only once.
    /// </summary>
    struct DataReader
    {
        readonly LoadingDelegate del;
        readonly float orderNum;

        public DataReader( LoadingDelegate del, float orderNum)
        {
            this.del = del;
            this.orderNum = orderNum;
        }

        static List<DataReader> eventList = new List<DataReader>();

        public void AddEvent()
        {
            if ( eventList.Contains( this ) )
            {
                return;
            }

            eventList.Add( this );
        }
        public void RemoveEvent()
        {
            if( eventList.Contains( this ) )
            {
                eventList.Remove( this );
            }
        }


        // Load Data
        public static IEnumerator Load( LoadingTotalProcessEvent onLoadData, LoadingSubProcessEvent onLoadSubData )
        {
            int     index       = 0;
            int     maxIndex    = 1;
            // One progress variable is passed to every reader and never reset, so a reader that
            // does not set it reports the previous reader's last value.
            float   progress    = 0.0f;

            // List.Sort is not stable, so readers with equal order numbers run in no fixed order.
            // The achievement, basis and attack readers all use 1; only the basis detail reader,
            // at 2, is sure to run after them.
            eventList.Sort( ( x, y ) => { return x.orderNum.CompareTo( y.orderNum ); } );

            maxIndex = eventList.Count;

            for ( index = 0; index < maxIndex; ++index )
            {
                try
                {
                    if ( eventList[index].del != null )
                    {
                        eventList[index].del( ref progress );
                    }
                }
                catch( Exception ex )
                {
                    // On any exception the application is asked to quit and the error is logged.
                    // The saved resource version and every table's resource and hash keys are
                    // deleted, then break ends loading without reporting the failing reader.
                    NonCreateSingleton<NetworkManager>.Instance.AutoApplicationQuit( Script.Data.Enum.E_LocalizeKey.A118 );

                    Constants.LogError( ex.ToString() );

                    PlayerPrefs.DeleteKey( "res_ver" );

                    foreach ( Constants.Resource.E_DataType type in System.Enum.GetValues( typeof( Constants.Resource.E_DataType ) ) )
                    {
                        PlayerPrefs.DeleteKey( Constants.Resource.GetEnumResKey( type ) );
                        PlayerPrefs.DeleteKey( Constants.Resource.GetEnumResHashKey( type ) );
                    }

                    break;
                }

                if ( onLoadData != null )
                {
                    // index is zero-based, so with four readers the totals reported are 0 to 3 of
                    // 4.
                    onLoadData( E_ProcessType.LoadData, index, maxIndex );
                }

                if ( onLoadSubData != null )
                {
                    onLoadSubData( E_ProcessType.LoadData, progress );
                }

                // 한 프레임 쉰다.
                yield return null;
            }
        }
    }


    public abstract class BaseDataManager<T> : NonCreateSingleton< T > where T : BaseDataManager< T >
    {
        #region field

        List<DataReader> dataReaderList = new List<DataReader>();
        #endregion

        #region property

        public bool IsManager { get { return ( NonCreateSingleton<T>.Instance != null ); } }
        #endregion

        #region method
        protected BaseDataManager()
        { }

        void Awake()
        {
            preLoad();
            setLoadEvent();
        }

        void Start()
        {
            addEvent();
        }

        void OnDestroy()
        {
            for( int i = 0; i < dataReaderList.Count; ++i )
            {
                dataReaderList[i].RemoveEvent();
            }
            dataReaderList.Clear();

            removeEvent();
        }

        /// <summary>
        /// Nothing is cleared while preLoadedLevelName is the manager loading scene. Loading that
        /// scene clears cached and loaded data, and loading character creation clears only cached
        /// data.
        /// </summary>
        void OnLevelWasLoaded( int level )
        {
            if( LoadingManager.preLoadedLevelName == "ManagerLoading" )
            {
                return;
            }

            if( LoadingManager.loadedLevelName == "ManagerLoading" )
            {
                this.clearCachedData();
                this.clearData();

                return;
            }
            else if( LoadingManager.loadedLevelName == "Char_Create" )
            {
                this.clearCachedData();

                return;
            }

            return;
        }

        protected abstract void setLoadEvent();

        protected abstract void addEvent();

        protected abstract void preLoad();

        protected abstract void removeEvent();

        protected abstract void clearData();

        protected abstract void clearCachedData();

        protected void _setLoadEvent( LoadingDelegate del, float orderNum )
        {
            DataReader dataReader = new DataReader( del, orderNum );
            dataReader.AddEvent();

            dataReaderList.Add( dataReader );
        }

        #endregion
    }
}
