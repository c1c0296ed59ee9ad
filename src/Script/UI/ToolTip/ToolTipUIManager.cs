/*
 * Opens the tooltip UI for an owned item or a reward entry. Each CreateUI overload resolves an
 * Auto type from the item definition, creates the manager, runs the caller's optional callback and
 * asks ToolTipWindow to show the chosen panel. A click on the manager destroys the whole UI.
 */
using Script.Data.Enum;
using Script.Data.Item;
using Script.UI.Base;

namespace Script.UI.ToolTip 
{
    public class ToolTipUIManager : UIManagerBase<ToolTipUIManager> 
	{
		#region 창 Open
		public static void CreateUI(DCharItemBase charItem, E_ToolTipType type = E_ToolTipType.Auto, System.Action<ToolTipUIManager> manager = null)
		{
			var item = charItem.mItem;

			if(item == null)
			{
				Constants.LogError("잘못된 아이템 코드입니다: ", charItem.item_id);
				return;
			}

			// Auto resolves as follows. Joinable items use the usable panel. Equipment and pets
			// use the sealed panel when sealed; otherwise H-group items use the set panel and the
			// rest use the plain panel. Any other item keeps Auto, which ToolTipWindow maps to no
			// panel.
			if(type == E_ToolTipType.Auto)
			{
				if(item.item_type.IsJoinable) 
					type = E_ToolTipType.UsableItemInfo;
				else if(item.item_type.IsEquip || item.item_type.IsPet)
					type = 
						charItem.IsSeal 
						? E_ToolTipType.SealedItemInfo 
						: (ItemGradeUtil.GetGradeGroup(item.item_grade) == E_ItemGradeGroup.H_GROUP ? E_ToolTipType.SetOptionInfo : E_ToolTipType.UnSealedItemInfo);
			}

			CreateUI(instance => 
			{
				// The caller's callback runs before the window is filled.
				CustomUtils.Execute(manager, instance);
				instance.GetWindow<ToolTipWindow>().ShowWindow(type, charItem);
			});
		}

		public static void CreateUI(DGiftObject giftObject, E_ToolTipType type = E_ToolTipType.Auto, System.Action<ToolTipUIManager> manager = null)
		{
			// Gifts that are not items return silently, before any lookup.
			if(Constants.ToEnum<E_GiftType>(giftObject.gift_type) != E_GiftType.ITEM)
				return;

			var item = Data.Manager.ItemDataManager.Instance.GetItem(giftObject.gift);

			if(item == null)
			{
				Constants.LogError("잘못된 아이템 코드입니다: ", giftObject.gift);
				return;
			}

			if(type == E_ToolTipType.Auto)
			{
				if(item.item_type.IsJoinable) 
					type = E_ToolTipType.UsableItemInfo;
				else if(item.item_type.IsEquip || item.item_type.IsPet)
					type = 
						giftObject.isSeal ? 
						E_ToolTipType.SealedItemInfo : 
						(ItemGradeUtil.GetGradeGroup(item.item_grade) == E_ItemGradeGroup.H_GROUP ? E_ToolTipType.SetOptionInfo : E_ToolTipType.UnSealedItemInfo);
			}

			CreateUI(instance => 
			{
				CustomUtils.Execute(manager, instance);
				instance.GetWindow<ToolTipWindow>().ShowWindow(type, giftObject);
			});
		}
		#endregion

		protected override void init() 
		{
			
		}

		protected override void destroy()
		{

		}

		private void OnClick()
		{
			DestroyUI();
		}
	}
}
