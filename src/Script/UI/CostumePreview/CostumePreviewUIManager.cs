using System.Collections.Generic;

using Script.Data.Enum;
using Script.Data.Item;
using Script.Data.Manager;
using Script.UI.Base;
using Script.UI.CostumePreview.Data;

namespace Script.UI.CostumePreview
{
	/// <summary>
	/// Costume try-on screen: the costumes of a box are sorted into one list per part, picked
	/// from the list window and worn by a copy of the player in the preview window.
	/// </summary>
	public class CostumePreviewUIManager : UIManagerSingleton<CostumePreviewUIManager>
	{
		private readonly Dictionary<E_CostumePreviewTab, List<DGiftObject>> costumeBoxDic = new Dictionary<E_CostumePreviewTab, List<DGiftObject>>();

		/// <summary>
		/// The costumes to try on, by part; a part without costumes has no entry.
		/// </summary>
		public Dictionary<E_CostumePreviewTab, List<DGiftObject>> CostumeBoxDic
		{
			get { return costumeBoxDic; }
		}

		protected override void init()
		{
			GetWindow<CostumePreviewWindow>().ShowWindow(true);
			GetWindow<CostumeListWindow>().ShowWindow(true);
		}

		protected override void destroy()
		{
		}

		protected override void __setVisible(bool visible)
		{
		}

		/// <summary>
		/// Opens the screen for the costumes of one box.
		/// </summary>
		public static void CreateUI(List<DGiftObject> costumeList)
		{
			CreateUI(instance => instance.SetCostumeList(costumeList));
		}

		/// <summary>
		/// Sorts the costumes by the part they are worn on and opens the first part's list.
		/// Gifts that are not costumes are left out.
		/// </summary>
		public void SetCostumeList(List<DGiftObject> costumeList)
		{
			costumeBoxDic.Clear();
			if (costumeList == null)
				return;

			List<int> itemIDs = new List<int>();
			for (int i = 0; i < costumeList.Count; i++)
			{
				if (costumeList[i] != null)
					itemIDs.Add(costumeList[i].gift);
			}
			ItemDataManager.Instance.ReadItemList(itemIDs);

			for (int i = 0; i < costumeList.Count; i++)
			{
				DGiftObject gift = costumeList[i];
				if (gift == null)
					continue;

				Item item = ItemDataManager.Instance.GetItem(gift.gift);
				E_CostumePreviewTab tab;
				if (item == null || !getTab(item.item_type, out tab))
					continue;

				if (!costumeBoxDic.ContainsKey(tab))
					costumeBoxDic.Add(tab, new List<DGiftObject>());
				costumeBoxDic[tab].Add(gift);
			}

			if (costumeBoxDic.Count > 0)
				GetWindow<CostumeListWindow>().InitTab();
		}

		private static bool getTab(ItemType itemType, out E_CostumePreviewTab tab)
		{
			tab = E_CostumePreviewTab.Weapon;
			if (itemType == ItemType.C_WEAPON) { tab = E_CostumePreviewTab.Weapon; return true; }
			if (itemType == ItemType.C_HELMET) { tab = E_CostumePreviewTab.Helmet; return true; }
			if (itemType == ItemType.C_ARMOR) { tab = E_CostumePreviewTab.Armor; return true; }
			if (itemType == ItemType.C_BAG) { tab = E_CostumePreviewTab.Bag; return true; }
			return false;
		}
	}
}
