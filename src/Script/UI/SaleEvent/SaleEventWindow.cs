/*
 * Sale event popup for the season costume. SetData combines two sources: the sale period, set id
 * and valid days come from the server's DSeasonCostumeInfo, while the name, description and USD
 * price come from ItemDataManager's season costume shop item. The buy button passes that same shop
 * item to PurchaseManager, but only when the player's season number is not above zero. Close
 * destroys the SaleEventUIManager.
 */
using Script.Data.Enum;
using Script.Data.Item;
using Script.Data.Manager;
using Script.UI.Base;
using Script.UI.Common;
using System;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Script.UI.SaleEvent
{
	public class SaleEventWindow : WindowObject
	{
		private UITexture texture;
		private UIButtonHelper btnClose;
		private UIButtonHelper btnBuy;
		private UILabel labelUIName;
		private UILabel labelPeriod;
		private UILabel labelDescription;
		private UILabel labelItemName;
		private UILabel labelItemDescription;
		private UILabel labelPrice;
		private UILabel labelSetOptionPeriod;
		private UILabel labelSetOption;

		private DSeasonCostumeInfo seasonCostume;

		protected override void init()
		{
			this.texture = base.GetUIContainer.Get<UITexture>("Texture");
			this.btnClose = base.GetUIContainer.Get<UIButtonHelper>("BtnClose");
			this.btnBuy = base.GetUIContainer.Get<UIButtonHelper>("BtnBuy");
			this.labelUIName = base.GetUIContainer.Get<UILabel>("LabelUIName");
			this.labelPeriod = base.GetUIContainer.Get<UILabel>("LabelPeriod");
			this.labelDescription = base.GetUIContainer.Get<UILabel>("LabelDescription");
			this.labelItemName = base.GetUIContainer.Get<UILabel>("LabelItemName");
			this.labelItemDescription = base.GetUIContainer.Get<UILabel>("LabelItemDescription");
			this.labelPrice = base.GetUIContainer.Get<UILabel>("LabelPrice");
			this.labelSetOptionPeriod = base.GetUIContainer.Get<UILabel>("LabelSetOptionPeriod");
			this.labelSetOption = base.GetUIContainer.Get<UILabel>("LabelSetOption");
			EventDelegate.Add(this.btnClose.onClick, delegate
			{
				UIManagerSingleton<SaleEventUIManager>.DestroyUI(null);
				SoundManager.Instance.PlayEffect(E_SoundPath.BtnBack01, 0f);
			});
			EventDelegate.Add(this.btnBuy.onClick, new EventDelegate.Callback(this.onClickBuy));
		}

		protected override void destroy()
		{
		}

		protected override void overrideShowWindow(bool show)
		{
		}

		protected override void onLocalize()
		{
			this.btnBuy.ButtonText = LocalUtil.ToText(E_LocalizeKey.A578);
			this.labelUIName.text = LocalUtil.ToText(E_LocalizeKey.A579);
			this.labelDescription.text = LocalUtil.ToText(E_LocalizeKey.A690);
		}

		public void SetData(DSeasonCostumeInfo seasonCostume)
		{
			this.seasonCostume = seasonCostume;
			ItemSetOptionData seasonItemSetOptionDic = ItemDataManager.Instance.GetSeasonItemSetOptionDic(seasonCostume.set_id);
			ShopItem shopItem = ItemDataManager.Instance.GetSeasonCostume();
			UICustomUtils.SetTexture(this.texture, "Public/Texture/ShopItemIcon/SaleEvent", true);
			string startText;
			// Start and end use the same localized pattern, so both read alike once they are
			// placed into the A1101 period text.
			Constants.TimeStampUtcToString((long)seasonCostume.sale_start_dt, out startText, LocalUtil.ToText(E_LocalizeKey.A524), 10000L);
			string endText;
			Constants.TimeStampUtcToString((long)seasonCostume.sale_end_dt, out endText, LocalUtil.ToText(E_LocalizeKey.A524), 10000L);
			this.labelPeriod.text = LocalUtil.ToText(E_LocalizeKey.A1101, new object[]
			{
				startText,
				endText
			});
			this.labelItemName.text = shopItem.mItem.Name;
			this.labelItemDescription.text = shopItem.mItem.Description;
			// The prefix is added literally, so a usd value of 9.99 shows as "USD $9.99".
			this.labelPrice.text = "USD $" + shopItem.usd;
			this.labelSetOptionPeriod.text = LocalUtil.ToText(E_LocalizeKey.A1102, new object[]
			{
				seasonCostume.valid_days
			});
			StringBuilder stringBuilder = new StringBuilder();
			// Option texts are joined with nothing between them, so any spacing has to come from
			// GetTextOption.
			foreach (SkillOption option in seasonItemSetOptionDic.ItemSetSkillOptionDic.Values)
			{
				stringBuilder.Append(option.GetTextOption(false));
			}
			// An empty set-option dictionary shows the A1103 text instead of an empty label.
			this.labelSetOption.text = ((seasonItemSetOptionDic.ItemSetSkillOptionDic.Count <= 0) ? LocalUtil.ToText(E_LocalizeKey.A1103) : stringBuilder.ToString());
		}

		private void onClickBuy()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01, 0f);
			// A season number above zero blocks the purchase with the A695 notice. Missing
			// character or friend data counts as zero, so the purchase goes ahead.
			int seasonNo = (int)this.getSeasonNo();
			if (seasonNo > 0)
			{
				LocalUtil.ShowNotice(E_LocalizeKey.A695);
				return;
			}
			// The loading overlay is shown before the store request, and this method does not hide
			// it again.
			GlobalLoadingPig.Show(true);
			PurchaseManager.Instance.SendBuyProductID(ItemDataManager.Instance.GetSeasonCostume());
		}

		/// <summary>
		/// Returns 0 at each missing link, so onClickBuy never dereferences null here.
		/// </summary>
		private short getSeasonNo()
		{
			if (CharacterManager.Instance == null)
			{
				return 0;
			}
			if (CharacterManager.Instance.m_FriendData == null)
			{
				return 0;
			}
			return CharacterManager.Instance.m_FriendData.SeasonNo;
		}
	}
}
