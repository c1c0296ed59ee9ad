/*
 * Singleton manager whose init fetches the GuildUpgradeWindow and shows it; its destroy and
 * visibility hooks do nothing.
 */
namespace Script.UI.Guild
{
	using UnityEngine;
	using Script.UI.Base;
	
	public class GuildUpgradeUIManager : UIManagerSingleton<GuildUpgradeUIManager>
	{
		protected override void init()
		{
			GetWindow<GuildUpgradeWindow>().ShowWindow();
		}

		protected override void destroy()
		{
		}

		protected override void __setVisible(bool visible)
		{
		}
	}
}
