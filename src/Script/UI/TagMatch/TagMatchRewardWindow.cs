/*
 * Reward window whose only work is to localize its title and description; TagMatchUIManager shows
 * it when the Reward tab is selected and hides it otherwise.
 */
using Script.Data.Enum;using Script.Data.Manager;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.TagMatch.Data;
using UnityEngine;

namespace Script.UI.TagMatch
{
	public class TagMatchRewardWindow : WindowObject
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
			GetUIContainer.Get<UILabel>("labelUIName").text = LocalUtil.ToText(E_LocalizeKey.A615);
			GetUIContainer.Get<UILabel>("labelDescrption").text = LocalUtil.ToText(E_LocalizeKey.A1156);
		}

		
	}
}
