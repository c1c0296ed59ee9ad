/*
 * Guild upgrade window. init binds the title, two description labels and the GP and dia value
 * labels, and makes the close button play the back sound and destroy the GuildUpgradeUIManager.
 * onLocalize sets the title and both descriptions from localize keys, passing a literal string
 * argument for the title.
 */
namespace Script.UI.Guild
{
	using UnityEngine;
	using Script.Data.Enum;
	
	using Script.UI.Base;
	using Script.UI.Common;

	public class GuildUpgradeWindow : WindowObject
	{
		private UILabel labelUIName, labelDescription1, labelDescription2;
		private UILabel labelGpValue, labelDiaValue;

		protected override void init()
		{
			labelUIName = GetUIContainer.Get<UILabel>("labelUIName");
			labelDescription1 = GetUIContainer.Get<UILabel>("labelDescription1");
			labelDescription2 = GetUIContainer.Get<UILabel>("labelDescription2");
			// Bound to the container key "labelGPValue", whose capitalization differs from the
			// field name.
			labelGpValue = GetUIContainer.Get<UILabel>("labelGPValue");
			labelDiaValue = GetUIContainer.Get<UILabel>("labelDiaValue");

			EventDelegate.Add(GetUIContainer.Get<UIButton>("btnClose").onClick, () => {
				_playEffect(E_SoundPath.BtnBack01);
				UIManagerSingleton<GuildUpgradeUIManager>.DestroyUI();
			});
		}

		protected override void destroy() { }
		protected override void overrideShowWindow(bool show)
		{
		}

		protected override void onLocalize()
		{
			labelUIName.text = LocalUtil.ToText(E_LocalizeKey.A1215, "관리소(임시)");
			labelDescription1.text = LocalUtil.ToText(E_LocalizeKey.A1216);
			labelDescription2.text = LocalUtil.ToText(E_LocalizeKey.A1217);
		}
	}
}
