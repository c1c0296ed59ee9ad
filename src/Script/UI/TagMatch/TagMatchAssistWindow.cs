/*
 * Window with no behaviour of its own; TagMatchUIManager shows and hides it together with the team
 * select window.
 */
using Script.Data;
using Script.Data.Enum;
using Script.Data.Manager;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.TagMatch.Data;
using UnityEngine;

namespace Script.UI.TagMatch
{
	public class TagMatchAssistWindow : WindowObject
	{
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
