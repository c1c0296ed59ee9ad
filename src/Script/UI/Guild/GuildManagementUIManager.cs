/*
 * Singleton UI manager for guild management. init opens GuildManagementWindow and subscribes to
 * its tab changes, and each change shows the info or request window for that tab and hides the
 * other.
 */
using UnityEngine;
using Script.UI.Common;
using Script.Data.Enum;
using Script.UI.Base;
using Script.UI.Guild.Data;

namespace Script.UI.Guild{
    public class GuildManagementUIManager : UIManagerSingleton<GuildManagementUIManager> {
		GuildManagementWindow mGuildManagementWindow;
		GuildInfoWindow mGuildInfoWindow;
		GuildRequestWindow mGuildRequestWindow;

		#region BaseUIManager overrided
        protected override void init()
        {
			mGuildManagementWindow 	= GetWindow<GuildManagementWindow>();
			mGuildInfoWindow		= GetWindow<GuildInfoWindow>();
			mGuildRequestWindow		= GetWindow<GuildRequestWindow>();

			mGuildManagementWindow.ShowWindow(true);
			mGuildManagementWindow.onChangeTab += onChangeTab;
		}

		

        protected override void destroy()
        {
			
        }

		protected override void __setVisible(bool visible)
        {
		}

		#endregion

		/// <summary>
		/// Board matches neither case, so choosing it hides both the info window and the request
		/// window.
		/// </summary>
		void onChangeTab(E_GuildManagementTab tab){
			mGuildInfoWindow.ShowWindow(tab == E_GuildManagementTab.Info);
			mGuildRequestWindow.ShowWindow(tab == E_GuildManagementTab.Request);
		}

	}
}
