using Script.UI.Base;

namespace Script.UI.Character
{
	/// <summary>
	/// Character selection screen; CreateScene opens it in the character scene.
	/// </summary>
	public class CharacterSelectUIManager : UIManagerSingleton<CharacterSelectUIManager>
	{
		protected override void __setVisible(bool visible)
		{
		}

		protected override void destroy()
		{
		}

		protected override void init()
		{
			base.GetWindow<CharacterSelectWindow>().ShowWindow(true);
		}

		/// <summary>
		/// A character made on the create screen joins the list and the slots are laid out again.
		/// </summary>
		public void UpdateAfterCreateCharacter(DCharSimpleInfo simpleInfo)
		{
			CharacterSelectWindow window = base.GetWindow<CharacterSelectWindow>();
			window.AddCharSimpleInfo(simpleInfo);
			window.SettingCharacter(false, true);
		}
	}
}
