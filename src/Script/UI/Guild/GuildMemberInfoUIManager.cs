/*
 * Singleton UI manager for the guild member info screen. Its init opens GuildMemberInfoWindow, and
 * its visibility hook does nothing.
 */
using UnityEngine;
using Script.UI.Common;
using Script.Data.Enum;
using Script.UI.Base;

namespace Script.UI.Guild{
    public class GuildMemberInfoUIManager : UIManagerSingleton<GuildMemberInfoUIManager> {
        protected override void init()
        {
			GetWindow<GuildMemberInfoWindow>().ShowWindow(true);
		}

        protected override void destroy()
        {
			
		}

		protected override void __setVisible(bool visible)
		{
		}
	}
}
