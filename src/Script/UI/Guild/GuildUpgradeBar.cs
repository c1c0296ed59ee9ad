/*
 * Localized bar component with a description label, a buy button and a coin type. Find fills the
 * label and button from children named "LabelDescription" and "BtnBuy"; the coin type comes only
 * from the serialized field.
 */
namespace Script.UI.Guild
{
	using UnityEngine;
	using Script.UI.Common;
	using Script.UI.Base;
    using Script.Data.Item;
	public class GuildUpgradeBar : BaseLocalizeLabel
	{
		[SerializeField]
		private UILabel labelDescription;
		[SerializeField]
		private UIButtonHelper btnBuy;

        [SerializeField]
        private E_CoinType coinType;

		protected override void Awake()
		{
			base.Awake();
		}
		
		public void SetActive(bool active)
		{
		}
		
		public void SetData()
		{
		}

		protected override void onLocalize()
		{
		}

		public override void Find()
		{
			labelDescription = this.FindByName<UILabel>("LabelDescription");
			btnBuy = this.FindByName<UIButtonHelper>("BtnBuy");
		}
	}
}
