/*
 * Beauty shop tab where the player previews face, hair and dye items on a rendered character
 * before buying them. SetData fills a wrap-content list, and clicking a cell either puts its item
 * into the matching slot and changes the preview, or clears that slot and restores the saved look
 * if the item is already chosen. TotalPrice sums the filled slots and drives the buy button. The
 * buy button opens BeautyBuyWindow, or offers the diamond tab when the balance is short. Reset
 * clears all slots and restores the saved face, hair and hair color, with the dye step run one
 * frame later.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Script.UI.Common;
using Script.Data.Item;
using Script.Data.Manager;
using Script.UI.Base;
using Script.Data.Enum;
using Sfs2X.Entities.Data;
using Script.GameSystem.Manager;
using Script.UI.MessageBox;
using Script.UI.Character;

namespace Script.UI.CashShop
{
	public class BeautyWindow : WindowObject
	{
		private UIWrapContentTwoHelper<UIBeautyItem, ShopItem> wrapContent;

		/// <summary>
		/// Sums the cost of each filled slot. For example, a face at 300 and a dye at 100 with no
		/// hair gives 400, and no picks gives 0.
		/// </summary>
		public int TotalPrice
		{ 
			get { 
				int totalPrice = 0;
				if(face.ShopItem != null)
				{
					totalPrice += face.ShopItem.cost;
				}
				if(hair.ShopItem != null)
				{
					totalPrice += hair.ShopItem.cost;
				}
				if(dye.ShopItem != null)
				{
					totalPrice += dye.ShopItem.cost;
				}
				return totalPrice;
			}
		}

		private UIButtonHelper btnBuy;
		private UIButtonHelper btnReset;

		private UITexture CharacterView;
		private Camera characterCamera;
		private Transform playerPosition;
		private RenderTexture renderTexture;
		private FriendData playerFD;

		[HideInInspector]
		public SelectBeautyItem face;
		[HideInInspector]
		public SelectBeautyItem hair;
		[HideInInspector]
		public SelectBeautyItem dye;

		/// <summary>
		/// Is true until the first show, so the reset on opening runs only once and later shows
		/// keep the current picks.
		/// </summary>
		private bool first = true;


		protected override void init ()
		{	
			wrapContent = new UIWrapContentTwoHelper<UIBeautyItem, ShopItem>(GetUIContainer.Get<UIWrapContentAdvancedTwo>("WrapContent"));

			face = GetUIContainer.Get<SelectBeautyItem>("Face");
			hair = GetUIContainer.Get<SelectBeautyItem>("Hair");
			dye = GetUIContainer.Get<SelectBeautyItem>("Dye");
			
			btnBuy = GetUIContainer.Get<UIButtonHelper>("BtnBuy");
			btnReset = GetUIContainer.Get<UIButtonHelper>("BtnReset");
			
			CharacterView = GetUIContainer.Get<UITexture>("CharacterView");
			characterCamera = GetUIContainer.Get<Camera>("CharacterCamera");
			playerPosition = GetUIContainer.Get<Transform>("PlayerPosition");
			
			// The render texture and preview player are made only while no
			// CharacterSelectUIManager exists. Otherwise renderTexture and playerFD stay unset.
			if(UIManagerSingleton<CharacterSelectUIManager>.IsCreated == false){
				renderTexture = RenderTextureManager.RenderTexture(characterCamera, 1024, 1024);
				CharacterView.mainTexture = renderTexture;
				playerFD = CharacterManager.Instance.CreatePlayer(PlayerType.UIPlayer, DCharBattleInfo.NewInstanceWithMyChar(), playerPosition.gameObject);
			}

			foreach(var uiBeauty in wrapContent.GetListT())
			{
				// The handler captures the cell, not an item, so it selects whatever item that
				// cell holds when it is clicked. This matters because wrap-content cells are
				// reused.
				EventDelegate.Add(uiBeauty.button.onClick, () => {
					GlobalLoadingPig.Show(0.1f);
					SelectItem(uiBeauty.ShopItem);
				});
			}

			EventDelegate.Add(btnBuy.onClick, onClickBuy );
			EventDelegate.Add(btnReset.onClick, onClickReset );
			
			// A slot's delete button restores the saved look for that part, updates the price and
			// clears the selection markers.
			EventDelegate.Add(face.BtnDelete.onClick,InitFace);
			EventDelegate.Add(hair.BtnDelete.onClick,InitHair);
			EventDelegate.Add(dye.BtnDelete.onClick,InitDye);
		}

		protected override void destroy ()
		{
			Destroy(renderTexture);
		}

		protected override void overrideShowWindow (bool show)
		{
			if (show && first) {
				onClickReset();
				first = false;
			}

			// The preview is turned to face 180 degrees on every show or hide call.
			playerPosition.eulerAngles = new Vector3(0,180,0);
		}

		protected override void onLocalize ()
		{
			btnReset.LocalKey = E_LocalizeKey.A412;

			face.LabelItemType.text = LocalUtil.ToText(E_LocalizeKey.A310);
			hair.LabelItemType.text = LocalUtil.ToText(E_LocalizeKey.A309);
			dye.LabelItemType.text = LocalUtil.ToText(E_LocalizeKey.A311);
		}

		public void SetData(List<ShopItem> list)
		{ 
			// Only the first item's type is checked. For non-dye lists, items whose gender differs
			// from the player's are removed from the caller's list in place.
			if(list.Count > 0 && list[0].item_type != ItemType.DYE){
				list.RemoveAll((item)=>item.item_gender != (byte)SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gender);
			}
			wrapContent.SetData(list);
		}

		private void SelectItem (ShopItem item)
		{
			if (item == null)
			{
				return;
			}

			// Picking an item that is already in a slot (same reference) toggles it off: the slot
			// is cleared and that part returns to the saved look.
			if(item == face.ShopItem)
			{
				face.onClickDelete();
				InitFace();
				return;
			}
			else if(item == hair.ShopItem)
			{
				hair.onClickDelete();
				InitHair();
				return;
			}
			else if(item == dye.ShopItem)
			{
				dye.onClickDelete();
				InitDye();
				return;
			}
			else
			{
				// With init false, this only hides every cell's selection marker and skips
				// UIBeautyItem.InitSelectedItem.
				SelectedOffkAll(item.item_type, false);
				if (item.item_type == ItemType.FACE)
				{
					face.SetData(item);
					CharacterManager.Instance.ChangeItem(playerFD, item.icon, item.item_type);
				}
				else if (item.item_type == ItemType.HAIR)
				{
					hair.SetData(item);
					// New hair takes the chosen dye's color when that dye is a BeautyItem, and the
					// saved hair color otherwise, so a previewed dye carries over.
					int hairColor = (dye.ShopItem == null || dye.ShopItem.mItem == null || !(dye.ShopItem.mItem is BeautyItem))?SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.HairColor : (dye.ShopItem.mItem as BeautyItem).HairColor;
					CharacterManager.Instance.ChangeBeauty(playerFD, null, item.icon, hairColor, item.item_type);
				}
				else if (item.item_type == ItemType.DYE)
				{
					dye.SetData(item);
					BeautyItem beautyItem = (dye.ShopItem == null || dye.ShopItem.mItem == null || !(dye.ShopItem.mItem is BeautyItem))? null : dye.ShopItem.mItem as BeautyItem;
					// The dye is previewed on the chosen hair if there is one, and on the saved
					// hair otherwise.
					string hairIconName = (hair.ShopItem == null)? ItemDataManager.Instance.GetItem(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Hair).icon : hair.ShopItem.icon;
					int hairColor = (beautyItem != null)? beautyItem.HairColor : SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.HairColor;
					if(beautyItem == null) Constants.LogError("beautyItem is Null");
					CharacterManager.Instance.ChangeBeauty(playerFD, null, hairIconName, hairColor, item.item_type);
				}
			}

			UpdateTotalPrice();
		}

		private void onClickBuy()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
			// If the total exceeds the Dia balance, a yes/no prompt offers the diamond tab and the
			// buy dialog is not opened.
			if(TotalPrice > SaveDataManager.Instance.SaveData.Dia)
			{
				MessageBoxUIManager.ShowYesNo(string.Format(LocalUtil.ToText(E_LocalizeKey.A488), LocalUtil.ToText(E_LocalizeKey.A400)),() => {
					CashShopUIManager.Instance.SelectTab(E_ShopType.Diamond, E_DetailShopType.Detail01);
				});
				return;
			}

			CashShopUIManager.Instance.GetWindow<BeautyBuyWindow>().ShowWindow(true);
		}
		
		public void WrapContentSort(){
			wrapContent.SortBasedOnScrollMovement();
		}

		public void onClickReset()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
			face.onClickDelete();
			hair.onClickDelete();
			dye.onClickDelete();

			// The slots are cleared first, so onInitHair falls back to the saved hair color here.
			AllInitBeaty();
			UpdateTotalPrice();

			SelectedOffkAll();
		}

		private void UpdateTotalPrice()
		{
			int totalPrice = TotalPrice;
			btnBuy.ButtonText = totalPrice.ToString();
			// The buy button is enabled only when at least one paid item is chosen.
			btnBuy.isEnabled = totalPrice > 0;
		}
		
		public void AllInitBeaty()
		{
			onInitFace();
			onInitHair();
			// The dye restore runs one frame after face and hair through a coroutine that yields
			// null once.
			StartCoroutine(WaitForInitDye());
		}

		private IEnumerator WaitForInitDye()
		{
			yield return null;
			onInitDye();
		}

		private void onInitFace()
		{
			string iconName = ItemDataManager.Instance.GetItem(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Face).icon;
			CharacterManager.Instance.ChangeItem(playerFD, iconName, ItemType.FACE);
		}

		private void onInitHair(){
			int hairColor = (dye.ShopItem == null || dye.ShopItem.mItem == null || !(dye.ShopItem.mItem is BeautyItem))?SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.HairColor : (dye.ShopItem.mItem as BeautyItem).HairColor;
			string iconName = ItemDataManager.Instance.GetItem(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Hair).icon;
			CharacterManager.Instance.ChangeBeauty(playerFD, null, iconName, hairColor, ItemType.HAIR);
		}

		private void onInitDye(){
			// Dye is always restored to the saved color, but a chosen hair stays on the preview.
			int hairColor = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.HairColor;
			string iconName = (hair.ShopItem == null)? ItemDataManager.Instance.GetItem(SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Hair).icon : hair.ShopItem.icon;
			CharacterManager.Instance.ChangeBeauty(playerFD, null, iconName, hairColor, ItemType.DYE);
		}

		private void SelectedOffkAll(ItemType type = null, bool init = true)
		{
			// With init true, UIBeautyItem.InitSelectedItem is called with the given type first
			// (null by default, as in reset).
			if(init) UIBeautyItem.InitSelectedItem(type);
			foreach (UIBeautyItem uiBeauty in wrapContent.GetListT())
			{
				uiBeauty.goSelect.SetActive(false);
			}
		}
		
		private void InitFace()
		{
			onInitFace();
			UpdateTotalPrice();
			SelectedOffkAll(ItemType.FACE);
		}
		
		private void InitHair()
		{
			onInitHair();
			UpdateTotalPrice();
			SelectedOffkAll(ItemType.HAIR);
		}
		
		private void InitDye()
		{
			onInitDye();
			UpdateTotalPrice();
			SelectedOffkAll(ItemType.DYE);
		}
	}
}
