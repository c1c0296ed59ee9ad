/*
 * Builds the guild creation screen from three windows, shows the title bar, and listens for tab
 * changes. The list window receives every tab, while the create window is shown only for the
 * Create tab.
 */
using Script.UI.Base;
using UnityEngine;
using Script.UI.Guild.Data;

namespace Script.UI.Guild {
	public class GuildCreateUIManager : UIManagerSingleton<GuildCreateUIManager> {
		private GuildCreateTitleWindow mGuildCreateTitleWindow;
		private GuildListWindow mGuildListWindow;
		private GuildCreateWindow mGuildCreateWindow;

		#region Init , Destroy
		protected override void init() {
			mGuildCreateTitleWindow = GetWindow<GuildCreateTitleWindow>();
			mGuildListWindow = GetWindow<GuildListWindow>();
			mGuildCreateWindow = GetWindow<GuildCreateWindow>();

			mGuildCreateTitleWindow.ShowWindow(true);
			// Goes through the title window's property, so it adds this handler to the tab
			// helper's callback without replacing any handler already there.
			mGuildCreateTitleWindow.onChangeTab += onChangeTab;
		}
		protected override void destroy() {
			
		}
		#endregion
		

		protected override void __setVisible(bool visible)
		{
		}

		private void onChangeTab(E_GuildCreateTab tab) {
			mGuildListWindow.ShowWindow(tab);
			mGuildCreateWindow.ShowWindow(tab == E_GuildCreateTab.Create);
		}
	}
}
