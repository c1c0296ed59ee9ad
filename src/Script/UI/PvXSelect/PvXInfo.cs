using Script.UI.Common;

namespace Script.UI.PvXSelect
{
	/// <summary>
	/// One competitive mode on the mode picker: its name, two lines about it and the button that
	/// enters it.
	/// </summary>
	public class PvXInfo : FindComponent
	{
		public UILabel LabelUIName;
		public UILabel LabelDescription01;
		public UILabel LabelDescription02;
		public UIButtonHelper BtnGO;

		public override void Find()
		{
			FindComponentUtil.FindField<UILabel>(this);
			FindComponentUtil.FindField<UIButtonHelper>(this);
		}
	}
}
