/*
 * Shows details for one item and the actions allowed on it: unequip or release from storage,
 * remove a seal, go to upgrade or decompose, and sell. ShowWindow(item, fd) stores the item and
 * its owner data and opens the window. Opening draws the inner ItemInfoWindow and decides which
 * buttons appear; closing clears both fields and resets the inner window. Every action check reads
 * the item through the is* properties, which all read false when no item is held. Upgrade and
 * decompose either open the contents shop UI directly or route the player to a matching shop NPC
 * through goNPC.
 */
namespace Script.UI.Inventory
{
	using System;
	using Script.UI.Common;
	using Script.UI.Base;
	using Script.Data.Enum;
	using Script.GameSystem.Manager;
	using Script.UI.MessageBox;
	using Script.UI.CashShop;
	using Script.GameSystem.Autotargeting;
	using Script.UI.Event;
	using ContentsShop;
	using Script.UI.ContentsShop.Data;
	using Script.UI.WorldMap;

	public class EquipItemInfoWindow : WindowObject
	{
		private Action<DCharItem> _onSellItem;
		/// <summary>
		/// Receives the item when Sell is pressed; the actual selling is left to whoever sets this.
		/// </summary>
		public Action<DCharItem> onSellItem
		{
			set
			{
				_onSellItem = value;
			}
			get
			{
				return _onSellItem;
			}
		}

		private ItemInfoWindow mItemInfoWindow;

		private UIButtonHelper btnUnEquip;
		private UIButtonHelper btnUpgrade;
		private UIButtonHelper btnApart;
		private UIButtonHelper btnSell;
		private UIButtonHelper btnClose;
		private UILabel labelEquipped;
		private UnityEngine.GameObject goEquipped;
		private UIWidget backgroundWidget;
		private DCharItem itemInfo;

		private FriendData fd;

		private bool isSeal { get { return itemInfo != null ? itemInfo.IsSeal : false; } }
		private bool isUpgrade { get { return itemInfo != null ? itemInfo.IsUpgradable : false; } }
		private bool isUpgradeNext { get { return itemInfo != null ? itemInfo.IsUpgradeNext : false; } }
		private bool isDecompose { get { return itemInfo != null ? itemInfo.IsDecomposable : false; } }
		private bool isCostumeCompose { get { return itemInfo != null ? itemInfo.IsCostumeCompose : false; } }
		private bool isPetGrowth { get { return itemInfo != null ? itemInfo.IsPetGrowth : false; } }
		private bool isPetEvolution { get { return itemInfo != null ? itemInfo.IsPetEvolution : false; } }
		/// <summary>
		/// Selling needs a non-weapon item with a positive sell price. A weapon, or a SellGold of
		/// 0, hides the Sell button.
		/// </summary>
		private bool isSell { get { return itemInfo != null ? itemInfo.item_pos != ItemPos.WEAPON && itemInfo.SellGold > 0 : false; } }
		private bool isStorage { get { return itemInfo != null ? itemInfo.item_pos.IsStorageGroup : false; } }
		/// <summary>
		/// Weapons cannot be unequipped, so for them the button stays visible but disabled.
		/// </summary>
		private bool isUnEquip { get { return itemInfo != null ? itemInfo.item_pos != ItemPos.WEAPON : false; } }

		#region override
		protected override void init()
		{
			mItemInfoWindow = GetUIContainer.Get<ItemInfoWindow>("mItemInfoWindow");
			btnUnEquip = GetUIContainer.Get<UIButtonHelper>("btnUnEquip");
			btnUpgrade = GetUIContainer.Get<UIButtonHelper>("btnUpgrade");
			btnApart = GetUIContainer.Get<UIButtonHelper>("btnApart");
			btnSell = GetUIContainer.Get<UIButtonHelper>("btnSell");
			btnClose = GetUIContainer.Get<UIButtonHelper>("btnClose");
			labelEquipped = GetUIContainer.Get<UILabel>("LabelEquipped");
			goEquipped = labelEquipped.gameObject;
			backgroundWidget = GetUIContainer.Get<UISprite>("SideBG");


			EventDelegate.Add(btnUnEquip.onClick, onClickedBtnUnEquip);
			EventDelegate.Add(btnUpgrade.onClick, onClickedBtnUpgrade);
			EventDelegate.Add(btnApart.onClick, onClickedBtnApart);
			EventDelegate.Add(btnSell.onClick, onClickedBtnSell);
			EventDelegate.Add(btnClose.onClick, onClickedBtnClose);
		}

		protected override void destroy() { }

		protected override void overrideShowWindow(bool show)
		{
			if (show)
			{
				updateWindow();
			}
			else
			{
				// Cleared on hide so the is* flags read false until the next ShowWindow call.
				itemInfo = null;
				fd = null;

				mItemInfoWindow.Init();
			}
		}

		protected override void onLocalize()
		{
			updateLocalizeButton();

			btnApart.LocalKey = E_LocalizeKey.A203; // 분해
			btnSell.LocalKey = E_LocalizeKey.A179;  // 판매

			labelEquipped.text = E_LocalizeKey.A683.ToText();
		}
		#endregion

		#region 이벤트
		/// <summary>
		/// Takes one of three paths. Storage items are moved back with the storage flag set. Sealed
		/// items prompt for a seal-off scroll. Other items are moved with the flag cleared. If a
		/// move call returns false, the window closes.
		/// </summary>
		private void onClickedBtnUnEquip()
		{
			if (NonCreateSingleton<InventoryManager>.Instance == null) return;

			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);

			if (isStorage)
			{
				if (!NonCreateSingleton<InventoryManager>.Instance.SendItemMove(itemInfo, true, 0))
				{
					ShowWindow(false);
				}
			}
			else
			{
				if (isSeal)
				{
					int itemCode = BasisType.GetItemID(E_BasisItem.SEAL_OFF_SCROLL);

					DCharItem sealInfo = NonCreateSingleton<InventoryManager>.Instance == null ? null : NonCreateSingleton<InventoryManager>.Instance.GetItem(ItemPos.INVEN, itemCode);
					// If the scroll is missing or its count is zero, the prompt offers to open the
					// cash shop at that scroll. Otherwise the prompt confirms and then sends the
					// seal-off request for the shown item.
					if (sealInfo == null || sealInfo.size == 0)
					{
						MessageBoxUIManager.ShowYesNo(E_LocalizeKey.A1087.ToText(), delegate ()
						{
							CashShopUIManager.CreateUI(itemCode);
						});
					}
					else
					{
						MessageBoxUIManager.ShowYesNo(E_LocalizeKey.A1088.ToText(), delegate ()
						{
							if (NonCreateSingleton<InventoryManager>.Instance != null)
							{
								NonCreateSingleton<InventoryManager>.Instance.SendItemSealOff(itemInfo);
							}
						});
					}
				}
				else
				{
					if (!NonCreateSingleton<InventoryManager>.Instance.SendItemMove(itemInfo, false, 0))
					{
						ShowWindow(false);
					}
				}
			}
		}

		private void onClickedBtnUpgrade()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);

			// With no shop NPC events in the scene, or with the world map UI open, the shop UI
			// opens directly on a tab picked in the order pet, costume, upgrade. Otherwise the
			// first NPC event of a matching type is used; pet and costume items accept either a
			// Costume or a Pet event. In that branch the inventory UI is destroyed even if no
			// event matched.
			ContentsShopEvent[] contentsShopEvents = UnityEngine.Object.FindObjectsOfType<ContentsShopEvent>();
			// 초기 던전 이동 수정
			if (contentsShopEvents == null || contentsShopEvents.Length == 0 || UIManagerSingleton<WorldMapUIManager>.IsCreated)
			{
				if (isPetEvolution || isPetGrowth)
				{
					ContentsShopUIManager.CreateUI(E_ContentsShopTab.Pet, itemInfo);
				}
				else if (isCostumeCompose)
				{
					ContentsShopUIManager.CreateUI(E_ContentsShopTab.Costume, itemInfo);
				}
				else if (isUpgrade || isUpgradeNext)
				{
					ContentsShopUIManager.CreateUI(E_ContentsShopTab.Upgrade, itemInfo);
				}
			}
			else
			{
				for (int i = 0; i < contentsShopEvents.Length; i++)
				{
					if (isPetEvolution || isPetGrowth || isCostumeCompose)
					{
						if (contentsShopEvents[i].GetShopType == E_ContentsShopTab.Costume || contentsShopEvents[i].GetShopType == E_ContentsShopTab.Pet)
						{
							// The tab passed follows the item, not the event found, so a costume
							// item that reaches a Pet event still asks for Costume.
							goNPC(contentsShopEvents[i], isCostumeCompose ? E_ContentsShopTab.Costume : E_ContentsShopTab.Pet);
							break;
						}
					}
					else if (contentsShopEvents[i].GetShopType == E_ContentsShopTab.Upgrade)
					{
						goNPC(contentsShopEvents[i], E_ContentsShopTab.Upgrade);
						break;
					}
				}

				// 강화 인벤이 닫힘
				InventoryUIManager.DestroyUI();
			}
		}

		/// <summary>
		/// Uses the same routing as upgrade, but always toward the Decompose tab or a Decompose
		/// event.
		/// </summary>
		private void onClickedBtnApart()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);

			itemInfo = null;
			ContentsShopEvent[] contentsShopEvents = UnityEngine.Object.FindObjectsOfType<ContentsShopEvent>();

			// 초기 던전 이동 수정
			if (contentsShopEvents == null || contentsShopEvents.Length == 0 || UIManagerSingleton<WorldMapUIManager>.IsCreated)
			{
				ContentsShopUIManager.CreateUI(E_ContentsShopTab.Decompose, itemInfo);
			}
			else
			{
				for (int i = 0; i < contentsShopEvents.Length; i++)
				{
					if (contentsShopEvents[i].GetShopType == E_ContentsShopTab.Decompose)
					{
						goNPC(contentsShopEvents[i], E_ContentsShopTab.Decompose);
						break;
					}
				}

				// 강화 인벤이 닫힘
				InventoryUIManager.DestroyUI();
			}
		}

		private void onClickedBtnSell()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);

			if (onSellItem != null)
			{
				onSellItem(itemInfo);
			}
		}

		private void onClickedBtnClose()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnBack01);

			ShowWindow(false);
		}
		#endregion 이벤트

		/// <summary>
		/// A null item is ignored and the window keeps its current state. Storage items get the
		/// close button, while other items show the equipped marker instead.
		/// </summary>
		public void ShowWindow(DCharItem itemInfo, FriendData fd)
		{
			if (itemInfo == null) return;

			this.itemInfo = itemInfo;
			this.fd = fd;

			ShowWindow(true);

			btnClose.SetActive(itemInfo.item_pos.IsStorageGroup);
			goEquipped.SetActive(!itemInfo.item_pos.IsStorageGroup);
		}

		/// <summary>
		/// Action buttons appear only while the inventory UI exists. Elsewhere all of them are
		/// hidden and the background keeps its short bottom offset.
		/// </summary>
		private void updateWindow()
		{
			mItemInfoWindow.SetItem(itemInfo, fd);

			updateLocalizeButton();

			if (InventoryUIManager.IsCreated)
			{
				btnUnEquip.SetActive(true);
				btnUnEquip.isEnabled = isUnEquip;
				btnSell.SetActive(isSell);

				// Sealed or stored items offer only unequip and, if sellable, sell.
				if (isSeal || isStorage)
				{
					btnUpgrade.SetActive(false);
					btnApart.SetActive(false);
				}
				else
				{
					//진화하는 펫은 제자리임
					//펫, 코스튬 강화가 여기로 이동함
					bool isPetOpenShowUpgradeScene = isPetEvolution && itemInfo.mItem.item_grade.GetGradeGroup() != E_ItemGradeGroup.A_GROUP;
					// An evolvable pet shows the upgrade button only outside the A grade group.
					// Growth, costume and upgradable items always show it.
					btnUpgrade.SetActive(isUpgrade || isUpgradeNext || isCostumeCompose || isPetGrowth || isPetOpenShowUpgradeScene);
					btnApart.SetActive(isDecompose);
				}


				// The background's bottom anchor offset becomes 96 when any action button is
				// active, and 21 otherwise.
				bool anyActive = btnUnEquip.gameObject.activeInHierarchy || btnSell.gameObject.activeInHierarchy || btnUpgrade.gameObject.activeInHierarchy || btnApart.gameObject.activeInHierarchy;
				backgroundWidget.bottomAnchor.absolute = anyActive ? 96 : 21;
			}
			else
			{
				btnUnEquip.SetActive(false);
				btnUpgrade.SetActive(false);
				btnApart.SetActive(false);
				btnSell.SetActive(false);
				backgroundWidget.bottomAnchor.absolute = 21;
			}
		}

		/// <summary>
		/// Also called from updateWindow because the labels depend on the item. The upgrade label
		/// is chosen in the order pet evolution, pet growth, costume slot, then next-stage or plain
		/// upgrade.
		/// </summary>
		private void updateLocalizeButton()
		{
			if (isStorage)
			{
				btnUnEquip.LocalKey = E_LocalizeKey.A527; // 보관 해제
			}
			else
			{
				btnUnEquip.LocalKey = isSeal ? E_LocalizeKey.A1089 : E_LocalizeKey.A201; // 해제
			}

			if (isPetEvolution)
			{
				btnUpgrade.LocalKey = E_LocalizeKey.A234;
			}
			else if (isPetGrowth)
			{
				btnUpgrade.LocalKey = E_LocalizeKey.A285;
			}
			else if (itemInfo != null && itemInfo.item_pos.IsCostumeGroup)
			{
				btnUpgrade.LocalKey = E_LocalizeKey.A275; // 조합
			}
			else
			{
				btnUpgrade.LocalKey = isUpgradeNext ? E_LocalizeKey.A474 : E_LocalizeKey.A202;
			}
		}

		/// <summary>
		/// Points the follow object at the NPC event and hands the event the item and tab. If the
		/// player is already within the follow object's attack distance, compared as squared
		/// lengths to avoid a square root, the event's touch handler runs at once. The event's item
		/// and shop type are then reset to their previous values and a warning is logged.
		/// </summary>
		private void goNPC(ContentsShopEvent contentsShopEvent, E_ContentsShopTab shopType)
		{
			FollowObject followObject = UnityEngine.Object.FindObjectOfType<FollowObject>();
			followObject.SetPosition(contentsShopEvent);
			contentsShopEvent.SetItemInfo(itemInfo);
			contentsShopEvent.SetShopType(shopType);

			float fAttackDist = 0f;
			followObject.AttackDistanceCalc(ref fAttackDist, 0);
			if ((followObject.CachedTransform.position - CharacterManager.Instance.PlayerTransform.position).sqrMagnitude <= (fAttackDist * fAttackDist))
			{
				if (contentsShopEvent.onTouched != null)
				{
					contentsShopEvent.onTouched();
				}

				contentsShopEvent.SetItemInfo(null);
				contentsShopEvent.SetShopType(contentsShopEvent.GetPreShopType);
				Constants.LogWarning("강제 호출");
			}
		}
	}
}
