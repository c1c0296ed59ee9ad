/*
 * Opens the level-up window on init and destroys the whole UI when that window's onClose fires.
 */
using Script.UI.Base;

namespace Script.UI.LevelUp
{
	public class LevelUpUIManager : UIManagerSingleton<LevelUpUIManager>
	{
		protected override void init()
		{
			var window = GetWindow<LevelUpWindow>();
			window.ShowWindow(true);
			window.onClose = onClose;
		}

		protected override void destroy()
		{
		}

		protected override void __setVisible(bool visible)
		{
		}

		private void onClose()
		{
			DestroyUI();
		}
	}
}
