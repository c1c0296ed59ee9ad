/*
 * Base for singleton managers that hook into scene changes and the shared TownEvent registry.
 * Subclasses register events in Start, remove them on destroy, and clear server data when the
 * title scene loads.
 */
using System;
using UnityEngine;

namespace Script.GameSystem.Manager.Base
{
    public abstract class BaseManager< T > : NonCreateSingleton< T > where T : BaseManager< T >
    {
        #region method
        protected BaseManager()
        { }

        void Start()
        {
            this.addEvent();
        }

        void OnDestroy()
        {
            removeEvent();
            // TownEvent's registry is static, so destroying any one manager clears every manager's
            // town actions.
            TownEvent.Reset();
        }

        protected virtual void OnLevelWasLoaded( int level )
        {
            if( LoadingManager.preLoadedLevelName == "ManagerLoading" )
            {
                return;
            }

            if( LoadingManager.LevelIsTitle )
            {
                clearServerData();
            }

            // Outside town the run flag is reset, so the next arrival in town runs the actions
            // again.
            if( LoadingManager.LevelIsTown )
            {
                TownEvent.ExecuteTownAction();
            }
            else
            {
                TownEvent.ResetExecute();
            }
        }

        protected abstract void addEvent();

        protected abstract void removeEvent();

        protected abstract void clearServerData();

        protected void _addTownAction( TownEvent.E_TownEvent townEvent, Func<bool> func )
        {
            TownEvent.AddTownAction( townEvent, func );
        }

        /// <summary>
        /// Clears the run flag before executing, so actions run again even if they already ran on
        /// this town visit; does nothing outside town.
        /// </summary>
        protected void _executeTownAction()
        {
            if( !LoadingManager.LevelIsTown )
            {
                return;
            }

            TownEvent.ResetExecute();

            TownEvent.ExecuteTownAction();
        }

        #endregion
    }
}
