/*
 * One key slot. A serialized E_BasisItem chooses the item id, and UpdateWindow shows the owned
 * inventory stack or, if none is found, a placeholder gift built from that id. A click passes the
 * slot's current DCharItem to onClickedItem.
 */
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Common;
using Script.UI.MessageBox;
using Sfs2X.Entities.Data;
using System;
using UnityEngine;

namespace Script.UI.SelectKey
{
	public class SelectUIItem : FindComponent
	{
		public Action<DCharItem> onClickedItem { get; set; }

		[SerializeField]
		private UIItem item;
		[SerializeField]
		private E_BasisItem basisItem;

		private GameObject myGameObject;

		private void Awake()
		{
			this.myGameObject = base.gameObject;
			this.item.viewCountZero = true;
		}

		private void OnClick()
		{
			CustomUtils.Execute<DCharItem>(this.onClickedItem, this.item.CharItem);
		}

		public void UpdateWindow()
		{
            int itemID = BasisType.GetItemID(basisItem);
			DCharItem keyItem = getKeyItem(itemID);
			if (keyItem == null)
			{
				// When InventoryManager is missing, getKeyItem returns null, so the slot also
				// shows this placeholder.
				this.item.SetData(new DGiftObject(false, 1, itemID, 0, 0));
				return;
			}
			this.item.SetData(keyItem);
		}

		private DCharItem getKeyItem(int itemCode)
		{
			if (InventoryManager.Instance == null)
			{
				return null;
			}
			return InventoryManager.Instance.GetItem(ItemPos.INVEN, itemCode);
		}

		public override void Find()
		{
			FindComponentUtil.FindField<UIItem>(this);
		}
	}
}
