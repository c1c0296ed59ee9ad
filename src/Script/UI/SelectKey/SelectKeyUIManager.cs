/*
 * Hosts SelectKeyWindow and destroys itself when the window raises onClose. That happens from the
 * close button and after a box opens successfully.
 */
using Script.UI.Base;
using System;

namespace Script.UI.SelectKey
{
	public class SelectKeyUIManager : UIManagerSingleton<SelectKeyUIManager>
	{
		protected override void init()
		{
			SelectKeyWindow window = base.GetWindow<SelectKeyWindow>();
			window.ShowWindow(true);
			window.onClose = new Action(this.onClose);
		}

		protected override void destroy()
		{
		}

		protected override void __setVisible(bool visible)
		{
		}

		private void onClose()
		{
			UIManagerSingleton<SelectKeyUIManager>.DestroyUI(null);
		}
	}
}
