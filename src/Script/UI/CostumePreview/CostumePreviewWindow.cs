/*
 * Shows the player's character wearing costumes chosen in four slots, weapon, helmet, armor and
 * bag, each tagged with its preview tab. A UI player model is created at PlayerPosition, and
 * CharacterCamera renders it into a 1024x1024 render texture shown in CharacterView and released
 * in destroy. CostumeListWindow writes selections through SetCostumeData and calls
 * IsSelectedCostume to mark its slots. Each slot reports clicks to the list's SelectedCheck and
 * preview requests to PreviewCostume, which resolves an icon and item type for
 * CharacterManager.ChangeItem.
 */
using UnityEngine;

using Script.Data;
using Script.Data.Enum;
using Script.Data.Manager;
using Script.GameSystem.Manager;
using Script.GameSystem.Job;
using Script.UI;
using Script.UI.Base;
using Script.UI.DecomposeShop;
using Script.UI.CostumePreview.Data;
using Script.Data.Item;

namespace Script.UI.CostumePreview
{
	/// <summary>
	/// 코스튬 미리보기 UI - 코스튤 미리보기 윈도우
	/// </summary>
	public class CostumePreviewWindow : WindowObject
	{
		SelectedCostumeItem weapon;
		SelectedCostumeItem helmet;
		SelectedCostumeItem armor;
		SelectedCostumeItem bag;

		// 캐릭터 모습 출력
		UITexture characterView;
		Camera characterCamera;
		RenderTexture renderTexture;
		Transform playerPosition;
		FriendData playerFD;

		protected override void init()
		{
			weapon = GetUIContainer.Get<SelectedCostumeItem>("C_Weapon");
			helmet = GetUIContainer.Get<SelectedCostumeItem>("C_Helmet");
			armor = GetUIContainer.Get<SelectedCostumeItem>("C_Armor");
			bag = GetUIContainer.Get<SelectedCostumeItem>("C_Bag");
			characterView = GetUIContainer.Get<UITexture>("CharacterView");
			characterCamera = GetUIContainer.Get<Camera>("CharacterCamera");
			playerPosition = GetUIContainer.Get<Transform>("PlayerPosition");

			renderTexture = RenderTextureManager.RenderTexture(characterCamera, 1024, 1024);
			characterView.mainTexture = renderTexture;

			playerFD = CharacterManager.Instance.CreatePlayer(PlayerType.UIPlayer, DCharBattleInfo.NewInstanceWithMyChar(), playerPosition.gameObject);

			weapon.TabType = E_CostumePreviewTab.Weapon;
			helmet.TabType = E_CostumePreviewTab.Helmet;
			armor.TabType = E_CostumePreviewTab.Armor;
			bag.TabType = E_CostumePreviewTab.Bag;

			// The list window is fetched during init, so CostumeListWindow must be reachable
			// through the manager by then; the two windows wire handlers into each other this way.
			weapon.OnClickItem += UIManagerSingleton<CostumePreviewUIManager>.Instance.GetWindow<CostumeListWindow>().SelectedCheck;
			helmet.OnClickItem += UIManagerSingleton<CostumePreviewUIManager>.Instance.GetWindow<CostumeListWindow>().SelectedCheck;
			armor.OnClickItem += UIManagerSingleton<CostumePreviewUIManager>.Instance.GetWindow<CostumeListWindow>().SelectedCheck;
			bag.OnClickItem += UIManagerSingleton<CostumePreviewUIManager>.Instance.GetWindow<CostumeListWindow>().SelectedCheck;

			weapon.OnPrievewCostume += PreviewCostume;
			helmet.OnPrievewCostume += PreviewCostume;
			armor.OnPrievewCostume += PreviewCostume;
			bag.OnPrievewCostume += PreviewCostume;
		}

		protected override void destroy()
		{
			Destroy(renderTexture);
		}
		
		protected override void overrideShowWindow(bool show) { }
		
		protected override void onLocalize()
		{
			GetUIContainer.Get<UILabel>("LabelUIName").text = LocalUtil.ToText(E_LocalizeKey.A1113);
		}

		// 코스튬 타입에 따라 미리보기 변경
		// 선택된 코스튬 없을 시 장착중인 아이템으로 미리보기
		public void PreviewCostume(E_CostumePreviewTab tabType, DGiftObject giftObject)
		{
			// The item is resolved in order: the selected gift's item, then the costume equipped
			// in the tab's C_ slot, otherwise none.
			Item item = giftObject == null ? null : ItemDataManager.Instance.GetItem(giftObject.gift);

			if (item == null)
			{
				DCharItem charItem = null;
				switch(tabType)
				{
				case E_CostumePreviewTab.Weapon:
					charItem = InventoryManager.Instance.GetEquipItem(ItemPos.C_WEAPON);
					break;
				case E_CostumePreviewTab.Helmet:
					charItem = InventoryManager.Instance.GetEquipItem(ItemPos.C_HELMET);
					break;
				case E_CostumePreviewTab.Armor:
					charItem = InventoryManager.Instance.GetEquipItem(ItemPos.C_ARMOR);
					break;
				case E_CostumePreviewTab.Bag:
					charItem = InventoryManager.Instance.GetEquipItem(ItemPos.C_BAG);
					break;
				}
				if (charItem != null) item = charItem.mItem;
			}

			// With no item the icon is empty, and the type falls back per tab below.
			string itemIcon = item == null ? string.Empty : item.icon;
			ItemType itemType = item == null ? null : item.item_type;
			if(itemType == null)
			{
				switch(tabType)
				{
				case E_CostumePreviewTab.Weapon:
					// For weapons, the fallback is the type of the regular weapon in
					// ItemPos.WEAPON, which expects a weapon to be equipped; the other tabs use
					// fixed costume types. E.g. Helmet with no selection and no equipped costume
					// gives an empty icon with ItemType.C_HELMET.
					itemType = InventoryManager.Instance.GetEquipItem(ItemPos.WEAPON).mItem.item_type;
					break;
				case E_CostumePreviewTab.Helmet:
					itemType = ItemType.C_HELMET;
					break;
				case E_CostumePreviewTab.Armor:
					itemType = ItemType.C_ARMOR;
					break;
				case E_CostumePreviewTab.Bag:
					itemType = ItemType.C_BAG;
					break;
				}
			}
			
			// isChangeAll always depends on the weapon slot, whichever tab is being previewed. A
			// selected weapon costume decides it by whether its type is C_WEAPON; with none
			// selected, it is true when a weapon costume is equipped.
			Item selectedItem = weapon.GiftObject == null ? null : ItemDataManager.Instance.GetItem(weapon.GiftObject.gift);
			bool isChangeAll = selectedItem != null ? selectedItem.item_type == ItemType.C_WEAPON : InventoryManager.Instance.GetEquipItem(ItemPos.C_WEAPON) != null;

			CharacterManager.Instance.ChangeItem(playerFD, itemIcon, itemType, isChangeAll);
		}

		// 선택 아이템창에서 데이터 세팅
		// tab : 아이템 소분류
		// giftObject : 보관함 셀이 가진 bag 변수
		public void SetCostumeData(E_CostumePreviewTab tab, DGiftObject giftObject)
		{
			// Tab values outside these four cases change nothing.
			switch(tab)
			{
			case E_CostumePreviewTab.Weapon:
				weapon.SetData(giftObject);
				break;
			case E_CostumePreviewTab.Helmet:
				helmet.SetData(giftObject);
				break;
			case E_CostumePreviewTab.Armor:
				armor.SetData(giftObject);
				break;
			case E_CostumePreviewTab.Bag:
				bag.SetData(giftObject);
				break;
			}
		}

		// 받아온 값과 선택 아이템창 슬롯의 giftObject를 비교하여 슬롯 체크 여부 확인
		public bool IsSelectedCostume(DGiftObject giftObject)
		{
			if (giftObject == null)
				return false;

			// Matches by gift id, so a list slot counts as selected when any of the four slots
			// holds the same gift, whatever its tab.
			if ((weapon.GiftObject != null && weapon.GiftObject.gift == giftObject.gift) ||
				(helmet.GiftObject != null && helmet.GiftObject.gift == giftObject.gift) ||
				(armor.GiftObject != null && armor.GiftObject.gift == giftObject.gift) ||
				(bag.GiftObject != null && bag.GiftObject.gift == giftObject.gift))
				return true;
			return false;
		}
	}
}
