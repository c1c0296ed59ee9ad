/*
 * Window type whose init, destroy, show and localize overrides all have empty bodies.
 */
namespace Script.UI.Guild
{
	using Script.UI.Base;

	public class GuildSkillLearnWindow : WindowObject
	{
		protected override void init() { }
		protected override void destroy() { }
		protected override void overrideShowWindow(bool show) { }
		protected override void onLocalize() { }
	}
}
