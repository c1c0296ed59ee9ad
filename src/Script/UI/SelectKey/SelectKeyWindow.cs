/*
 * Window with four key slots. Each SelectUIItem reports its click back here, and the window then
 * sends TREASURE_BOX_OPEN with the chosen item's number. The reply applies character updates,
 * collects the reward gifts, closes this window through onClose and opens the unseal production
 * view with those gifts. The slots are redrawn when the window is shown and whenever
 * InventoryManager reports a change to the item list.
 */
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.MessageBox;
using Script.UI.UnSealProduction;
using Sfs2X.Entities.Data;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Script.UI.SelectKey
{
	public class SelectKeyWindow : WindowObject
	{
		private UILabel labelUIName;
		private UIGrid grid;
		private UIButtonHelper btnClose;
		private List<SelectUIItem> selectUIList = new List<SelectUIItem>();

		public Action onClose { get; set; }

		protected override void init()
		{
			this.labelUIName = base.GetUIContainer.Get<UILabel>("labelUIName");
			this.selectUIList.Add(base.GetUIContainer.Get<SelectUIItem>("selectUIItem1"));
			this.selectUIList.Add(base.GetUIContainer.Get<SelectUIItem>("selectUIItem2"));
			this.selectUIList.Add(base.GetUIContainer.Get<SelectUIItem>("selectUIItem3"));
			this.selectUIList.Add(base.GetUIContainer.Get<SelectUIItem>("selectUIItem4"));
			this.grid = base.GetUIContainer.Get<UIGrid>("grid");
			this.btnClose = base.GetUIContainer.Get<UIButtonHelper>("btnClose");
			EventDelegate.Add(this.btnClose.onClick, new EventDelegate.Callback(this.onClickedBtnClose));
			// Each slot passes its own DCharItem, so one handler serves all four slots.
			for (int i = 0; i < this.selectUIList.Count; i++)
			{
				this.selectUIList[i].onClickedItem = new Action<DCharItem>(this.onClickedItem);
			}
			if (InventoryManager.Instance != null)
			{
				InventoryManager inventoryManager = InventoryManager.Instance;
				// Subscribed here and removed in destroy. Delegate.Remove compares target and
				// method, so the new delegate created there matches this one.
				inventoryManager.onUpdateItemList = (Action)Delegate.Combine(inventoryManager.onUpdateItemList, new Action(this.updateWindow));
			}
			Protocol.TREASURE_BOX_OPEN.AddEvent(new Protocol.OnSFSEvent(this.onTreasureBoxOpen));
		}

		protected override void destroy()
		{
			if (InventoryManager.Instance != null)
			{
				InventoryManager inventoryManager = InventoryManager.Instance;
				inventoryManager.onUpdateItemList = (Action)Delegate.Remove(inventoryManager.onUpdateItemList, new Action(this.updateWindow));
			}
			Protocol.TREASURE_BOX_OPEN.RemoveEvent(new Protocol.OnSFSEvent(this.onTreasureBoxOpen));
		}

		protected override void overrideShowWindow(bool show)
		{
			if (show)
			{
				this.updateWindow();
			}
		}

		protected override void onLocalize()
		{
			this.labelUIName.text = LocalUtil.ToText(E_LocalizeKey.A947);
			this.btnClose.ButtonText = LocalUtil.ToText(E_LocalizeKey.A96);
		}

		private void onClickedBtnClose()
		{
			CustomUtils.Execute(this.onClose);
		}

		private void onClickedItem(DCharItem itemInfo)
		{
			// A null item, such as one from a slot without a character item, is ignored and
			// nothing is sent to the server.
			if (itemInfo == null)
			{
				return;
			}
			SFSObject param = SFSObject.NewInstance();
			param.PutLong("1", itemInfo.item_no);
			Protocol.TREASURE_BOX_OPEN.Send(param);
		}

		private void updateWindow()
		{
			for (int i = 0; i < this.selectUIList.Count; i++)
			{
				this.selectUIList[i].UpdateWindow();
			}
		}

		private void onTreasureBoxOpen(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				// The object is only constructed and never stored, so all of its effect comes from
				// its constructor.
				new CharUpdateData(sfsObject.GetSFSObject("1"));
				List<DGiftObject> list = new List<DGiftObject>();
				Sfs2X.Entities.Data.ISFSArray giftArray = sfsObject.GetSFSArray("2");
				for (int i = 0; i < giftArray.Count; i++)
				{
					list.Add(new DGiftObject(giftArray.GetSFSObject(i)));
				}
				// The key window closes before the unseal view is created. An empty gift array
				// still opens that view, with an empty list.
				CustomUtils.Execute(this.onClose);
				UnSealProductionUIManager.CreateUI(list);
				return;
			}
			MessageBoxUIManager.ShowOK(rCode.Message, null, null, null);
		}
	}
}
