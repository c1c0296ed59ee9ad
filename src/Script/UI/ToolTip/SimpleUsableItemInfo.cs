/*
 * Shows the name, description and icon of a usable item, taken from an owned item or from a reward
 * entry looked up in ItemDataManager. A null argument logs a warning and leaves the panel
 * unchanged.
 */
using Script.Data.Item;
using Script.Data.Manager;
using Script.UI.Common;
using UnityEngine;

namespace Script.UI.ToolTip 
{
	public class SimpleUsableItemInfo : MonoBehaviour
	{
		[SerializeField]
		private UILabel LabelItemName;
		[SerializeField]
		private UILabel LabelDescription;
		[SerializeField]
		private UIItem UIItem;

		#region ▶ BaseMethod ◀
		public void SetActive(bool active) 
		{
			this.gameObject.SetActive(active);
		}
		#endregion

		#region ▶ CustomMethod ◀
		public void SetData(DCharItemBase charItem)
		{
			if(charItem == null)
			{
				Constants.LogWarning("charItem is null");
				return;
			}

			var item = charItem.mItem;

			LabelItemName.text = item.Name;
			LabelDescription.text = item.Description;

			UIItem.SetData(charItem);
		}

		public void SetData(DGiftObject giftObject)
		{
			if(giftObject == null)
			{
				Constants.LogWarning("giftObject is null");
				return;
			}

			// The reward overload looks up the item definition by the entry's gift id.
			var item = ItemDataManager.Instance.GetItem(giftObject.gift);

			LabelItemName.text = item.Name;
			LabelDescription.text = item.Description;

			UIItem.SetData(giftObject);
		}
		#endregion
	}
}
