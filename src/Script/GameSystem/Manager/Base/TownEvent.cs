/*
 * Keeps one static set of town actions, at most one per event, and runs them on arrival in town.
 * ExecuteTownAction runs at most once until ResetExecute is called.
 */
using System;
using System.Collections.Generic;

namespace Script.GameSystem.Manager.Base
{
    public class TownEvent
    {
        public enum E_TownEvent
        {
            Tutoria = 1,
            LoginBonus,
            VIPLevelUp,
            HiddenDungeon,
            MissionAssist,
        }

        static bool isRun;

        static Dictionary<E_TownEvent, Func<bool>> townActionList = new Dictionary<E_TownEvent,Func<bool>>();


        /// <summary>
        /// Clears the actions but not the run flag.
        /// </summary>
        public static void Reset()
        {
            townActionList.Clear();
        }

        public static void AddTownAction( E_TownEvent townEvent, Func<bool> func )
        {
            // A second registration for the same event is logged and ignored, and the first
            // function stays.
            if ( townActionList.ContainsKey( townEvent ) )
            {
                Constants.LogError( "Duplication Key : ", townEvent );
                return;
            }

            townActionList.Add( townEvent, func );
        }

        public static void ExecuteTownAction()
        {
            if( isRun )
            {
                return;
            }
            isRun = true;

            // Enum.GetValues returns the events in ascending value order, so actions run from
            // Tutoria to MissionAssist. The first one that returns true stops the rest: if
            // LoginBonus returns true, VIPLevelUp and later are not called.
            foreach( E_TownEvent e_townEvent in Enum.GetValues( typeof( E_TownEvent ) ) )
            {
                if( !townActionList.ContainsKey( e_townEvent ) )
                {
                    continue;
                }

                if( townActionList[e_townEvent] == null )
                {
                    continue;
                }

                if( townActionList[e_townEvent]() )
                {
                    return;
                }
            }
        }

        public static void ResetExecute()
        {
            isRun = false;
        }
    }
}
