/*
 * Binds equipment slot widgets to item positions and fills them from either the player's inventory
 * or a friend's equipped items. Find builds the slot list by matching child UIItemSlot object
 * names to E_EquipType names. SetActive then shows the panel and refreshes each slot using MyItem
 * and FriendData, so both should be set before enabling.
 */
namespace Script.UI.Inventory
{
	using System.Collections.Generic;
	using Script.UI.Common;
	using Script.GameSystem.Manager;
	using Script.Data.Enum;
	using Script.UI.Base;

	public partial class EquipSlotHelper : FindComponent
	{
		#region Class EquipSlot
		[System.Serializable]
		public partial class EquipSlot
		{
			public enum E_EquipType
			{
				WEAPON = 0,
				SHIELD = 1,
				ARMOR = 2,
				EARRINGS = 3,
				RING = 4,
				BRACELET = 5,
				NECKLACE = 6,
				HP = 7,
				MP = 8,
				C_WEAPON = 9,
				C_ARMOR = 10,
				C_HELMET = 11,
				C_BAG = 12,
				PET = 13,

			}

			[UnityEngine.SerializeField]
			private E_EquipType equipType;
			[UnityEngine.SerializeField]
			private UIItemSlot itemSlot;

			public EquipSlot(E_EquipType equipType, UIItemSlot itemSlot)
			{
				this.equipType = equipType;
				this.itemSlot = itemSlot;
			}

			/// <summary>
			/// Each E_EquipType maps to the ItemPos of the same name; a value without a case yields
			/// null.
			/// </summary>
			private ItemPos mItemPos { get
				{
					switch (equipType)
					{
						case E_EquipType.WEAPON: return ItemPos.WEAPON;
						case E_EquipType.SHIELD: return ItemPos.SHIELD;
						case E_EquipType.ARMOR: return ItemPos.ARMOR;
						case E_EquipType.EARRINGS: return ItemPos.EARRINGS;
						case E_EquipType.RING: return ItemPos.RING;
						case E_EquipType.BRACELET: return ItemPos.BRACELET;
						case E_EquipType.NECKLACE: return ItemPos.NECKLACE;
						case E_EquipType.HP: return ItemPos.HP;
						case E_EquipType.MP: return ItemPos.MP;

						case E_EquipType.C_WEAPON: return ItemPos.C_WEAPON;
						case E_EquipType.C_ARMOR: return ItemPos.C_ARMOR;
						case E_EquipType.C_HELMET: return ItemPos.C_HELMET;
						case E_EquipType.C_BAG: return ItemPos.C_BAG;

						case E_EquipType.PET: return ItemPos.PET;
					}

					return null;
				}
			}

			/// <summary>
			/// 장비를 착용한 상태로서 기존 유저의 인벤토리를 참조하여 장비창을 그린다.
			/// </summary>
			/// <param name="myItem">자신의 인벤토리</param>
			/// <param name="fd">친구의 데이터</param>
			public void UpdateWindow(bool myItem, FriendData fd = null)
			{
				if (myItem)
				{
					// With no inventory manager, the slot is given null.
					itemSlot.SetData(NonCreateSingleton<InventoryManager>.Instance == null ? null : NonCreateSingleton<InventoryManager>.Instance.GetEquipItem(mItemPos));
				}
				else
				{
					// Missing friend data or a missing position returns early and leaves the
					// slot's previous contents. A position with nothing equipped gives null, which
					// draws an empty slot.
					if (fd == null) return;
					if (mItemPos == null) return;
					var dItem = fd.EquipItemDic.ContainsKey(mItemPos) ? fd.EquipItemDic[mItemPos] : null;

					itemSlot.SetData(dItem);
				}
			}

			private void bao(DCharItem info)
			{
				if (info == null)
				{
					InventoryUIManager.Instance.GetWindow<HaveItemListWindow>().ShowWindow(mItemPos, true);
				}
			}
		}
		#endregion Class EquipSlot

		public FriendData FriendData { get; set; }

		[UnityEngine.SerializeField]
		private UnityEngine.GameObject myGameObject;

		[UnityEngine.SerializeField]
		private List<EquipSlot> equipSlotList = new List<EquipSlot>();

		/// <summary>
		/// Write-only; copies the handler into every slot present at that moment, so slots rebuilt
		/// by a later Find do not receive it.
		/// </summary>
		public System.Action<DCharItem> onClickedItemInfo
		{
			set
			{
				for (int i = 0; i < equipSlotList.Count; i++)
				{
					equipSlotList[i].onClickedItemInfo = value;
				}
			}
		}

		public bool MyItem = true;

		public void SetActive(bool isEnable)
		{
			CustomUtils.SetActive(myGameObject, isEnable);

			if (isEnable)
			{
				for (int i = 0; i < equipSlotList.Count; i++)
				{
					//인벤토리 창의 경우랑 친구창 에서의 사용을 구분 시켜 준다.
					equipSlotList[i].UpdateWindow(MyItem, FriendData);
				}
			}
		}

		/// <summary>
		/// Names compare case-insensitively, so an object named "C_Weapon" becomes a C_WEAPON slot,
		/// and children matching no enum name are skipped. The list is cleared first, so running
		/// Find again does not duplicate slots.
		/// </summary>
		public override void Find()
		{
			myGameObject = this.gameObject;
			equipSlotList.Clear();

			var itemSlots = GetComponentsInChildren<UIItemSlot>();
			for (int i = 0; i < itemSlots.Length; i++)
			{
				foreach (EquipSlot.E_EquipType equipType in System.Enum.GetValues(typeof(EquipSlot.E_EquipType)))
				{
					if (itemSlots[i].name.ToLower() == equipType.ToString().ToLower())
					{
						equipSlotList.Add(new EquipSlot(equipType, itemSlots[i]));
					}
				}
			}
		}
	}
}
