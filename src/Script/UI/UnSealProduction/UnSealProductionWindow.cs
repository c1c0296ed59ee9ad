/*
 * Result window for unsealing. It shows one item or gift with a description, plus OK and Share
 * buttons. The SetData overloads decide whether Share is visible: only for items in the S grade
 * group. Share asks yes/no and then posts a LINE timeline entry, and the manager's send event
 * disables the button afterwards. The event subscription made in init is removed in destroy. OK
 * only raises onClose, which the owning manager uses to destroy the UI.
 */
namespace Script.UI.UnSealProduction
{
	using Script.UI.Base;
	using Script.Data.Enum;
	using UnityEngine;
	using System.Collections.Generic;
	using Script.UI.Common;
	using Script.Data.Item;
	using Script.UI.MessageBox;
	using Script.UI.TouchNotice;
	using Script.Data.Manager;
	using Script.Login.Line;

	public class UnSealProductionWindow : WindowObject
	{
		private UILabel labelUIName;
		private UILabel labelDescription;
		private UIButtonHelper btnOK;
		private UIButtonHelper btnShare;

		private UIItem uiItem;
		private UIGrid grid;

		private List<DGiftObject> giftObjectList = null;

		public System.Action onClose { get; set;}

		protected override void init()
		{
			labelUIName = GetUIContainer.Get<UILabel>("LabelUIName");
			labelDescription = GetUIContainer.Get<UILabel>("LabelDescription");
			btnOK = GetUIContainer.Get<UIButtonHelper>("BtnOK");
			btnShare = GetUIContainer.Get<UIButtonHelper>("BtnShare");
			uiItem = GetUIContainer.Get<UIItem>("Item");
			grid = GetUIContainer.Get<UIGrid> ("grid");
			EventDelegate.Add(btnOK.onClick, onClickedBtnOK);
			EventDelegate.Add(btnShare.onClick, onClickShare);
			// Subscribed for the window's lifetime and removed in destroy.
			LineGameManager.Instance.OnDSLineTimeLineSend += onLineTimeLineSend;
		}

		private void onClickedBtnOK()
		{
			CustomUtils.Execute (onClose);
		}

		protected override void destroy()
		{
			LineGameManager.Instance.OnDSLineTimeLineSend -= onLineTimeLineSend;
		}

		protected override void overrideShowWindow(bool show)
		{
			if (show == false)
				return;
			this.updateGrid();
			// A list with more than one gift is shown as an image notice. SetData fills uiItem and
			// the description only for a single gift.
			if (giftObjectList != null && giftObjectList.Count > 1) {
				TouchNoticeUIManager.ShowImageNotice (giftObjectList);
			}
		}

		protected override void onLocalize()
		{
			btnOK.ButtonText = LocalUtil.ToText (E_LocalizeKey.A94);
			btnShare.ButtonText = LocalUtil.ToText (E_LocalizeKey.A887);
		}

		private void onClickShare()
		{
			MessageBoxUIManager.ShowYesNo(LocalUtil.ToText(E_LocalizeKey.A914), ()=>
				{
					// The shared item name comes from uiItem.CharItem when set; otherwise it is
					// looked up by the gift's id in ItemDataManager.
					LineGameManager.Instance.SendLineTimelineShare(Script.Login.Line.E_LineTimeLineType.ITEM_SEAL_OFF, LocalUtil.ToText(E_LocalizeKey.A644, "S") + " " + (uiItem.CharItem != null ? uiItem.CharItem.mItem.Name : ItemDataManager.Instance.GetItem(uiItem.GiftObject.gift).Name));
				});
		}

		private void onLineTimeLineSend()
		{
			// Once a timeline send is reported, the button stays disabled for this window.
			btnShare.isEnabled = false;
		}

		public void SetTitleText(E_LocalizeKey localKey)
		{
			labelUIName.text = LocalUtil.ToText (localKey);
		}

		public void SetData(DCharItem charItem)
		{
			uiItem.SetData (charItem);
			labelDescription.text = LocalUtil.ToText(E_LocalizeKey.A718, charItem.mItem.NameWithColor);

			// Grade is read back through uiItem.CharItem after uiItem.SetData has stored the item.
			bool isActive = uiItem.CharItem.mItem.item_grade.GetGradeGroup () == E_ItemGradeGroup.S_GROUP;
			btnShare.SetActive(isActive);
			btnShare.isEnabled = isActive;
		}

		public void SetData(List<DGiftObject> giftObjectList)
		{
			// Stored even when null, so overrideShowWindow then skips the image notice.
			this.giftObjectList = giftObjectList;
			if (giftObjectList == null) {
				return;
			}

			if (giftObjectList.Count == 1) {
				uiItem.SetData (giftObjectList [0]);
				labelDescription.text = CustomUtils.TakeGiftDescription (giftObjectList[0], true, true);
			}

			// True if any ITEM-type gift resolves to an S-group item. A missing ItemDataManager or
			// an unknown item id counts as false.
			bool isActive = giftObjectList.Exists (
				                (DGiftObject a) => {
					if (a.gift_type.ToEnum<E_GiftType>() == E_GiftType.ITEM) {
						Script.Data.Item.Item item = NonCreateSingleton<ItemDataManager>.Instance == null ? null : NonCreateSingleton<ItemDataManager>.Instance.GetItem (a.gift);
						if (item != null && item.item_grade.GetGradeGroup () == E_ItemGradeGroup.S_GROUP) {
							return true;
						}
					}
					return false;
				} );
			
			btnShare.SetActive(isActive);
			btnShare.isEnabled = isActive;
		}

		private void updateGrid()
		{
			grid.Reposition ();
		}
	}
}
