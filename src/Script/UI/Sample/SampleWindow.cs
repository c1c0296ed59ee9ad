/*
 * Window with every lifecycle hook left empty, so it shows and hides with no content of its own.
 */
using Script.UI.Base;
using UnityEngine;

namespace Script.UI.Sample
{
	public class SampleWindow : WindowObject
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
