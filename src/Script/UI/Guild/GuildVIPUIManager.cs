/*
 * Singleton manager whose init fetches the GuildVIPWindow and shows it; its destroy and visibility
 * hooks do nothing.
 */
namespace Script.UI.Guild
{
	using UnityEngine;
	using Script.UI.Base;
	
	public class GuildVIPUIManager : UIManagerSingleton<GuildVIPUIManager>
	{
		protected override void init()
		{
			GetWindow<GuildVIPWindow>().ShowWindow();
		}
		
		protected override void destroy()
		{
		}
		
		protected override void __setVisible(bool visible)
		{
		}
	}
}
