/*
 * Singleton manager that fetches the guild skill and skill-learn windows and shows only the skill
 * window. It routes that window's OnClose to DestroyUI, so closing the window removes the manager.
 */
namespace Script.UI.Guild
{
	using Script.UI.Base;

	public class GuildSkillUIManager : UIManagerSingleton<GuildSkillUIManager> 
	{
		GuildSkillWindow mGuildSkillWindow;
		GuildSkillLearnWindow mGuildSkillLearnWindow;

		protected override void init()
		{
			mGuildSkillWindow = GetWindow<GuildSkillWindow>();
			mGuildSkillWindow.OnClose = () => DestroyUI();
			mGuildSkillLearnWindow = GetWindow<GuildSkillLearnWindow>();

			mGuildSkillWindow.ShowWindow();
		}
		
		protected override void destroy()
		{
		}
		
		protected override void __setVisible(bool visible)
		{
		}
	}
}
