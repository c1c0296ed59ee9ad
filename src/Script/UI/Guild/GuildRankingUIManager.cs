/*
 * Singleton manager whose init fetches the GuildRankingWindow and shows it; its destroy and
 * visibility hooks do nothing.
 */
namespace Script.UI.Guild
{
	using UnityEngine;
	using Script.UI.Base;
	
	public class GuildRankingUIManager : UIManagerSingleton<GuildRankingUIManager>
	{
		protected override void init()
		{
			GetWindow<GuildRankingWindow>().ShowWindow();
		}

		protected override void destroy()
		{
		}

		protected override void __setVisible(bool visible)
		{
		}
	}
}
