/*
 * Singleton manager for the character-creation UI; init shows the CharacterCreateWindow, and
 * hiding and destroying add no behaviour of their own.
 */
using Script.UI.Base;

namespace Script.UI.Character
{
	public class CharacterCreateUIManager : UIManagerSingleton<CharacterCreateUIManager>
	{
		public CharacterCreateUIManager()
		{
		}

		protected override void __setVisible(bool visible)
		{
		}

		protected override void destroy()
		{
		}

		protected override void init()
		{
			base.GetWindow<CharacterCreateWindow>().ShowWindow(true);
		}
	}
}
