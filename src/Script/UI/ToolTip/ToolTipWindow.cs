/*
 * Holds the four tooltip panels and shows at most one per call. ShowWindow activates the panel
 * that matches the type, fills that panel from the owned item or reward entry, and then shows the
 * window. The two equipment panels share the SimpleEquipItemInfo type but are separate instances,
 * one for unsealed items and one for sealed items. A type that matches no panel hides all four and
 * fills nothing.
 */
using Script.UI.Base;
using UnityEngine;

namespace Script.UI.ToolTip 
{
	public class ToolTipWindow : WindowObject
	{
		private SimpleEquipItemInfo 	EquipItemInfo;
		private SimpleEquipItemInfo 	EquipItemReward;
		private SimpleSetItemInfo 		SetItemReward;
		private SimpleUsableItemInfo 	UsableItemInfo;

		protected override void init()
		{
			// Panels are looked up by name in the UI container, so these names must match the
			// container's entries.
			EquipItemInfo = GetUIContainer.Get<SimpleEquipItemInfo>("EquipItemInfo");
			EquipItemReward = GetUIContainer.Get<SimpleEquipItemInfo>("EquipItemReward");
			SetItemReward = GetUIContainer.Get<SimpleSetItemInfo>("SetItemReward");
			UsableItemInfo = GetUIContainer.Get<SimpleUsableItemInfo>("UsableItemInfo");
		}

		protected override void destroy() {}

		public void ShowWindow(E_ToolTipType type, DCharItemBase charItem)
		{
			// Each call sets the active state of every panel, so a panel left over from a previous
			// tooltip is hidden.
			UpdateWindow(type);
			UpdateData(type, charItem);

			ShowWindow(true);
		}

		public void ShowWindow(E_ToolTipType type, DGiftObject giftObject)
		{
			UpdateWindow(type);
			UpdateData(type, giftObject);

			ShowWindow(true);
		}

		protected override void overrideShowWindow(bool show) {}

		protected override void onLocalize() {}

		#region CustomMethod
		private void UpdateWindow(E_ToolTipType type)
		{
			EquipItemInfo.SetActive(type == E_ToolTipType.UnSealedItemInfo);
			EquipItemReward.SetActive(type == E_ToolTipType.SealedItemInfo);
			SetItemReward.SetActive(type == E_ToolTipType.SetOptionInfo);
			UsableItemInfo.SetActive(type == E_ToolTipType.UsableItemInfo);
		}

		private void UpdateData(E_ToolTipType type, DCharItemBase charItem)
		{
			switch(type)
			{
				case E_ToolTipType.UnSealedItemInfo: 	EquipItemInfo.SetData(charItem); 	break;
				case E_ToolTipType.SealedItemInfo: 		EquipItemReward.SetData(charItem); 	break;
				case E_ToolTipType.SetOptionInfo: 		SetItemReward.SetData(charItem); 	break;
				case E_ToolTipType.UsableItemInfo: 		UsableItemInfo.SetData(charItem); 	break;
			}
		}

		private void UpdateData(E_ToolTipType type, DGiftObject giftObject)
		{
			switch(type)
			{
				case E_ToolTipType.UnSealedItemInfo: 	EquipItemInfo.SetData(giftObject); 	break;
				case E_ToolTipType.SealedItemInfo: 		EquipItemReward.SetData(giftObject);break;
				case E_ToolTipType.SetOptionInfo: 		SetItemReward.SetData(giftObject); 	break;
				case E_ToolTipType.UsableItemInfo: 		UsableItemInfo.SetData(giftObject); break;
			}
		}
		#endregion
	}
}
