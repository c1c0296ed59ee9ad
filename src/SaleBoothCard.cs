/*
 * Shows one sale-booth offer. SetData stores the DEventSales record, picks a badge texture from
 * its icon type, and fills in the item name, the stock left, the price and the currency icon. The
 * buy button is enabled only while stock remains. The seq property reads EventSales, so it is only
 * valid after SetData.
 */
using Script.Data.Item;
using Script.UI.Common;
using UnityEngine;

public class SaleBoothCard : MonoBehaviour, IWrapContent<DEventSales>
{
    public UILabel LabelItemName;
    public UILabel LabelCount;
    public UILabel LabelCost;

    public UIItem UIItem;

    public UIButtonHelper BtnBuy;

    public UISprite iconGoods;
    public UITexture IconSale;

    public int seq
    {
        get { return EventSales.Seq; }
    }

    public DEventSales EventSales { get; private set; }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void SetData(DEventSales eventSalesItem)
    {
        EventSales = eventSalesItem;

        if (IconSale != null)
        {
            var filename = string.Empty;
            switch (EventSales.IconType)
            {
                case 1: filename = "hot_1"; break;
                case 2: filename = "best_1"; break;
            }

            var fname = "Public/Texture/ShopItemIcon/" + filename;
            Script.UI.UICustomUtils.SetTexture(IconSale, fname);
        }

        LabelItemName.text = EventSales.GiftObject.TakeGiftDescription(false, true);

        BtnBuy.isEnabled = EventSales.AvailableNum > 0;
        // With zero or negative stock the sold-out text is shown in red; otherwise the count is
        // passed to the localized format.
        LabelCount.text = (EventSales.AvailableNum <= 0 ? "[ff0000]" + LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A698) : LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A697, EventSales.AvailableNum));
        LabelCost.text = EventSales.Price.ToString();

        iconGoods.spriteName = Utils.GetSpriteName(EventSales.PaymentType.ToEnum<E_CoinType>());
        UIItem.SetData(EventSales.GiftObject);
    }
}
