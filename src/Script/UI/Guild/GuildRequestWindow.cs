/*
 * The lifecycle overrides here are all empty, so this window's showing and hiding comes from the
 * WindowObject base, driven by GuildManagementUIManager when the Request tab is chosen.
 */
using UnityEngine;
using Script.UI.Common;
using Script.UI.Base;

namespace Script.UI.Guild{
    public class GuildRequestWindow : WindowObject {
        protected override void init()
        {
        }

        protected override void destroy()
        {
			
        }

        protected override void overrideShowWindow(bool show)
        {

        }

        protected override void onLocalize()
        {
			
        }
	}
}
