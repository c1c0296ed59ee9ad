/*
 * Terms screen manager that opens the TermsWindow as soon as it is set up.
 */
using Script.Data.Enum;using System.Collections;
using Script.UI.Base;
using UnityEngine;
using Script.Data.Manager;
using Script.UI.Terms;

namespace Script.UI.Terms
{
	public class TermsUIManager : UIManagerSingleton<TermsUIManager>
	{

		protected override void init()
		{
			GetWindow<TermsWindow>().ShowWindow(true);
		}

		protected override void destroy()
		{

		}

		protected override void __setVisible(bool visible)
		{

		}
	}
}
