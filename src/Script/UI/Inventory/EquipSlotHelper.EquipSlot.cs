namespace Script.UI.Inventory
{
	public partial class EquipSlotHelper
	{
		public partial class EquipSlot
		{
			/// <summary>
			/// Write-only: a click on the slot hands its item to the handler; a click on an empty slot
			/// opens the list of owned items for the slot's position instead.
			/// </summary>
			public System.Action<DCharItem> onClickedItemInfo
			{
				set
				{
					itemSlot.onClickedItemInfo = info =>
					{
						bao(info);
						if (info != null)
							CustomUtils.Execute(value, info);
					};
				}
			}
		}
	}
}
