/*
 * Confirmation dialog for buying the face, hair and dye picks held by BeautyWindow in one request.
 * When it is shown, it copies each slot's ShopItem from BeautyWindow, hides the empty slots, sizes
 * the widget to fit the visible ones and shows BeautyWindow's total price. Confirming sends all
 * three shop indexes in a BUY_ALL_BEAUTY request and closes at once. On success each bought item
 * sends purchase tracking, then BeautyWindow is reset and its list re-sorted; on failure the
 * result message is shown.
 */
using UnityEngine;
using Script.UI.Common;
using Script.UI.Base;
using Script.Data.Item;
using Script.Data.Enum;
using Script.Data.Manager;
using Sfs2X.Entities.Data;
using Script.UI.MessageBox;

namespace Script.UI.CashShop
{
	public class BeautyBuyWindow : WindowObject
	{
		private BeautyWindow beautyWindow;

		private UIButtonHelper btnOK;
		private UIButtonHelper btnCancel;
		private UIButtonHelper btnClose;

		private SelectBeautyItem face;
		private SelectBeautyItem hair;
		private SelectBeautyItem dye;

		private UILabel labelTotalPrice;

		private UIWidget widget;
		private UIGrid grid;

		protected override void init ()
		{
			btnOK = GetUIContainer.Get<UIButtonHelper>("BtnOK");
			btnCancel = GetUIContainer.Get<UIButtonHelper>("BtnCancel");
			btnClose = GetUIContainer.Get<UIButtonHelper>("BtnClose");
		
			face = GetUIContainer.Get<SelectBeautyItem>("Face");
			hair = GetUIContainer.Get<SelectBeautyItem>("Hair");
			dye = GetUIContainer.Get<SelectBeautyItem>("Dye");
		
			labelTotalPrice = GetUIContainer.Get<UILabel>("LabelTotalPrice");
		
			widget = GetUIContainer.Get<UIWidget>("Widget");
			grid = GetUIContainer.Get<UIGrid>("Grid");

			EventDelegate.Add(btnOK.onClick, onClickBuy);
			EventDelegate.Add(btnCancel.onClick, ()=> {
				ShowWindow(false);
				SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
			});
		
			EventDelegate.Add (btnClose.onClick, () => {
				ShowWindow(false);
				SoundManager.Instance.PlayEffect(E_SoundPath.BtnBack01);
			});

		}

		protected override void destroy ()
		{

		}

		protected override void overrideShowWindow (bool show)
		{
			if (show) {
				if(beautyWindow == null)
				{
					// The beauty window is looked up on the first show and kept, so the response
					// handler also relies on a show having happened first.
					beautyWindow = CashShopUIManager.Instance.GetWindow<BeautyWindow>();
				}
				
				int height = 0;

				//Face
				this.face.SetData(beautyWindow.face.ShopItem);
				this.face.SetActive(this.face.ShopItem != null);
				// Each visible slot adds 90 to the widget height; for example, face and dye chosen
				// with hair empty gives 180.
				height += (this.face.ShopItem != null)? 90 : 0;

				//Hair
				hair.SetData(beautyWindow.hair.ShopItem);
				hair.SetActive(this.hair.ShopItem != null);
				height += (this.hair.ShopItem != null)? 90 : 0;
				
				//Dye
				dye.SetData(beautyWindow.dye.ShopItem);
				dye.SetActive(this.dye.ShopItem != null);
				height += (this.dye.ShopItem != null)? 90 : 0;

				widget.height = height;
				
				labelTotalPrice.text = beautyWindow.TotalPrice.ToString();
				
				grid.Reposition();
			}
		}

		protected override void onLocalize ()
		{
			GetUIContainer.Get<UILabel>("LabelDescription1").text = LocalUtil.ToText(E_LocalizeKey.A494);
			GetUIContainer.Get<UILabel>("LabelDescription2").text = LocalUtil.ToText(E_LocalizeKey.A495);

			btnOK.LocalKey = E_LocalizeKey.A94;
			btnCancel.LocalKey = E_LocalizeKey.A95;
		}


		private void onClickBuy ()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);

			SFSObject resObj = new SFSObject();
			// Keys "1", "2" and "3" carry the face, hair and dye shop indexes, and an empty slot
			// is sent as 0.
			resObj.PutInt("1",face.ShopItem == null? 0 : face.ShopItem.shop_index);
			resObj.PutInt("2",hair.ShopItem == null? 0 :hair.ShopItem.shop_index);
			resObj.PutInt("3",dye.ShopItem == null? 0 :dye.ShopItem.shop_index);

			Protocol.BUY_ALL_BEAUTY.Send(resObj, onResponseBeautyBuy);

			// The dialog closes before the server answers, and its slots keep their items, so the
			// response handler can still read them.
			ShowWindow(false);
		}


		private void onResponseBeautyBuy(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess) {
				if(face.ShopItem != null) face.ShopItem.SendPurchaseTracking();
				if(hair.ShopItem != null) hair.ShopItem.SendPurchaseTracking();
				if(dye.ShopItem != null) dye.ShopItem.SendPurchaseTracking();
				// onClickReset clears the preview window's slots and restores the saved look
				// before the list is re-sorted.
				beautyWindow.onClickReset();
				beautyWindow.WrapContentSort();
			} else {
				MessageBoxUIManager.ShowOK(rCode.Message);
			}
		}
	}
}
