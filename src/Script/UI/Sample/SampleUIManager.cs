/*
 * Minimal UI manager whose only work is to show SampleWindow when it is created.
 */
using Script.UI.Base;

namespace Script.UI.Sample
{
	public class SampleUIManager : UIManagerSingleton<SampleUIManager>
	{
		protected override void init()
		{
			base.GetWindow<SampleWindow>().ShowWindow(true);
		}

		protected override void destroy()
		{
		}

		protected override void __setVisible(bool visible)
		{
		}
	}
}
