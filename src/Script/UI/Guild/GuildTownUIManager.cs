/*
 * Singleton manager whose init fetches the GuildTownWindow and shows it; its destroy and
 * visibility hooks do nothing.
 */
namespace Script.UI.Guild
{
	using UnityEngine;
	using Script.UI.Base;
	
	public class GuildTownUIManager : UIManagerSingleton<GuildTownUIManager>
	{
		protected override void init()
		{
			GetWindow<GuildTownWindow>().ShowWindow();
		}

		protected override void destroy()
		{
		}

		protected override void __setVisible(bool visible)
		{
		}
	}
}
