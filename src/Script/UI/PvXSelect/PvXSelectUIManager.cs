using Script.UI.Base;

namespace Script.UI.PvXSelect
{
	/// <summary>
	/// Picker between the competitive modes, opened from the world map; the window closes it
	/// when a mode is entered.
	/// </summary>
	public class PvXSelectUIManager : UIManagerSingleton<PvXSelectUIManager>
	{
		protected override void init()
		{
			GetWindow<PvXSelectWindow>().ShowWindow(true);
		}

		protected override void destroy()
		{
		}

		protected override void __setVisible(bool visible)
		{
		}
	}
}
