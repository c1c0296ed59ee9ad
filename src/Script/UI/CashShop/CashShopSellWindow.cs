using System.Collections.Generic;
using UnityEngine;
using Sfs2X.Entities.Data;

using Script.Data.Enum;
using Script.Data.Item;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.MessageBox;
using Script.UI.TouchNotice;

namespace Script.UI.CashShop
{
	/// <summary>
	/// The goods of one shop page, one slot each. Goods paid in real money go to the store's
	/// purchase; the others are bought with game money after a confirmation, and a bought box is
	/// opened on the spot.
	/// </summary>
	public class CashShopSellWindow : WindowObject
	{
		public enum E_UIType
		{
			CashShop,
			VIPShop,
		}

		/// <summary>
		/// The screen the window sits in; the VIP shop is open only to players whose VIP level
		/// allows it.
		/// </summary>
		public E_UIType type;

		/// <summary>
		/// How much the list shrinks while the page tabs are shown.
		/// </summary>
		public int DetailTabHeight = 70;

		private UIGrid grid;
		private UIScrollView scrollView;
		private UIWidget anchor;
		private UILabel labelEmpty;
		private readonly List<UIShopItemSlot> slotList = new List<UIShopItemSlot>();
		private UIShopItemSlot slotTemplate;
		private int baseHeight;

		private ShopItem buyingItem;

		protected override void init()
		{
			grid = GetUIContainer.Get<UIGrid>("Grid");
			scrollView = GetUIContainer.Get<UIScrollView>("ScrollView");
			anchor = GetUIContainer.Get<UIWidget>("Anchor");
			labelEmpty = GetUIContainer.Get<UILabel>("LabelEmpty");

			if (anchor != null)
				baseHeight = anchor.height;

			if (grid != null)
			{
				Transform gridTransform = grid.transform;
				for (int i = 0; i < gridTransform.childCount; i++)
				{
					UIShopItemSlot slot = gridTransform.GetChild(i).GetComponent<UIShopItemSlot>();
					if (slot != null)
						addSlot(slot);
				}
				slotTemplate = slotList.Count > 0 ? slotList[0] : null;
			}
		}

		protected override void destroy()
		{
		}

		protected override void overrideShowWindow(bool show)
		{
		}

		protected override void onLocalize()
		{
			UICustomUtils.SetText(labelEmpty, LocalUtil.ToText(E_LocalizeKey.A1012));
		}

		/// <summary>
		/// Shows the goods of a page, in the order of the shop table.
		/// </summary>
		public void SetData(List<ShopItem> shopItemList)
		{
			List<ShopItem> list = shopItemList != null ? new List<ShopItem>(shopItemList) : new List<ShopItem>();
			list.Sort((a, b) => a.shop_order.CompareTo(b.shop_order));

			// More goods than slots: the first slot is copied for the rest.
			while (slotTemplate != null && slotList.Count < list.Count)
			{
				GameObject go = (GameObject)Object.Instantiate(slotTemplate.gameObject);
				go.name = slotTemplate.name + slotList.Count;
				go.transform.parent = grid.transform;
				go.transform.localScale = Vector3.one;
				addSlot(go.GetComponent<UIShopItemSlot>());
			}

			for (int i = 0; i < slotList.Count; i++)
				slotList[i].SetData(i < list.Count ? list[i] : null);

			CustomUtils.SetActive(labelEmpty != null ? labelEmpty.gameObject : null, list.Count == 0);

			if (grid != null)
				grid.Reposition();
			if (scrollView != null)
				scrollView.ResetPosition();
		}

		/// <summary>
		/// Makes room for the page tabs, or gives the room back.
		/// </summary>
		public void ChangeAnchorSize(bool useDetailTab)
		{
			if (anchor == null)
				return;

			anchor.height = useDetailTab ? baseHeight - DetailTabHeight : baseHeight;
		}

		private void addSlot(UIShopItemSlot slot)
		{
			if (slot == null)
				return;

			slot.onClickedBuy = onClickedBuy;
			slotList.Add(slot);
		}

		private void onClickedBuy(ShopItem shopItem)
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);

			if (shopItem == null)
				return;

			if (type == E_UIType.VIPShop && !isVIPShopUsable())
			{
				LocalUtil.ShowNotice(E_LocalizeKey.A627);
				return;
			}

			// Goods with a real price are bought through the store.
			if (shopItem.usd > 0)
			{
				if (NonCreateSingleton<PurchaseManager>.Instance != null)
					NonCreateSingleton<PurchaseManager>.Instance.SendBuyProductID(shopItem);
				return;
			}

			int cost = getCost(shopItem);
			if (!CustomUtils.CoinCheck(cost, shopItem.cost_type, true))
				return;

			MessageBoxUIManager.ShowYesNo(LocalUtil.ToText(E_LocalizeKey.A885, shopItem.NameWithColor),
				() => sendBuy(shopItem),
				initMessageBox: instance => instance.InitCost(LocalUtil.ToText(E_LocalizeKey.A414), cost, shopItem.cost_type));
		}

		private void sendBuy(ShopItem shopItem)
		{
			buyingItem = shopItem;

			SFSObject obj = SFSObject.NewInstance();
			obj.PutInt("1", shopItem.shop_index);
			Protocol.BUY_ITEM.Send(obj, onResponseBuyItem);
		}

		/// <summary>
		/// The reply carries the player's changed money and items and the goods received.
		/// </summary>
		private void onResponseBuyItem(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			ShopItem shopItem = buyingItem;
			buyingItem = null;

			if (!isSuccess)
			{
				MessageBoxUIManager.ShowOK(rCode.Message);
				return;
			}

			if (sfsObject.ContainsKey("1"))
				new CharUpdateData(sfsObject.GetSFSObject("1"));

			List<DGiftObject> giftList = new List<DGiftObject>();
			if (sfsObject.ContainsKey("2"))
			{
				ISFSArray array = sfsObject.GetSFSArray("2");
				for (int i = 0; i < array.Count; i++)
					giftList.Add(new DGiftObject(array.GetSFSObject(i)));
			}

			if (shopItem != null)
				shopItem.SendPurchaseTracking();

			bool isBox = shopItem != null && shopItem.item_type == ItemType.BOX;
			CashShopBoxOpenWindow boxOpenWindow = getBoxOpenWindow();
			if (isBox && boxOpenWindow != null && giftList.Count > 0)
				boxOpenWindow.SetData(giftList);
			else if (giftList.Count > 0)
				TouchNoticeUIManager.ShowImageNotice(giftList);
			else if (shopItem != null)
				TouchNoticeUIManager.ShowImageNotice(shopItem, shopItem.NameWithColor);
		}

		private CashShopBoxOpenWindow getBoxOpenWindow()
		{
			if (type == E_UIType.VIPShop)
				return UIManagerSingleton<VIP.VIPUIManager>.IsCreated ? UIManagerSingleton<VIP.VIPUIManager>.Instance.GetWindow<CashShopBoxOpenWindow>() : null;

			return UIManagerSingleton<CashShopUIManager>.IsCreated ? UIManagerSingleton<CashShopUIManager>.Instance.mCashShopBoxOpenWindow : null;
		}

		/// <summary>
		/// A discounted price replaces the list price.
		/// </summary>
		private static int getCost(ShopItem shopItem)
		{
			return shopItem.dc_cost > 0 ? shopItem.dc_cost : shopItem.cost;
		}

		private static bool isVIPShopUsable()
		{
			if (VIPManager.Instance == null || VIPManager.Instance.MyVIPBenefitsData == null)
				return false;

			int value;
			return VIPManager.Instance.MyVIPBenefitsData.BenefitsDic.TryGetValue(VIPBenefitsType.VIPSHOP_USEABLE, out value) && value != 0;
		}
	}
}
