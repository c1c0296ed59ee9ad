/*
 * Singleton UI manager for the guild login check screen. Its init only opens
 * GuildLoginCheckWindow, and that window's close button tears the whole manager down through
 * DestroyUI.
 */
using UnityEngine;
using Script.UI.Common;
using Script.UI.Base;
using Script.Data.Enum;

namespace Script.UI.Guild{
    public class GuildLoginCheckUIManager : UIManagerSingleton<GuildLoginCheckUIManager> {
        protected override void init()
        {
			GetWindow<GuildLoginCheckWindow>().ShowWindow(true);
		}

        protected override void destroy()
        {
			
		}

		protected override void __setVisible(bool visible)
		{
		}
	}
}
