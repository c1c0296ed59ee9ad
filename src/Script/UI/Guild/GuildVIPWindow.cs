/*
 * Guild VIP window whose init, destroy, show and localize overrides all have empty bodies.
 */
namespace Script.UI.Guild
{
	using UnityEngine;
	using Script.Data.Enum;
	
	using Script.UI.Base;
	using Script.UI.Common;
	
	public class GuildVIPWindow : WindowObject
	{
		protected override void init() { }
		protected override void destroy() { }
		protected override void overrideShowWindow(bool show) { }
		protected override void onLocalize() { }
	}
}
