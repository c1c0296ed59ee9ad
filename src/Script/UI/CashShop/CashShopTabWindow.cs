using System;
using System.Collections.Generic;
using UnityEngine;

using Script.Data.Enum;
using Script.Data.Manager;
using Script.UI.Base;
using Script.UI.Common;

namespace Script.UI.CashShop
{
	/// <summary>
	/// The shop's two tab rows: the kinds of goods, and the pages of the kind chosen. A page tab
	/// is named by the shop table and is shown only while that kind has the page.
	/// </summary>
	public class CashShopTabWindow : WindowObject
	{
		public TabHelper<E_ShopType> NormalTabHelper { get; private set; }
		public TabHelper<E_DetailShopType> DetailTabHelper { get; private set; }

		protected override void init()
		{
			NormalTabHelper = new TabHelper<E_ShopType>(GetUIContainer.Get<Transform>("NormalTab").gameObject);
			NormalTabHelper.FindChildsInToggleHelper();

			DetailTabHelper = new TabHelper<E_DetailShopType>(GetUIContainer.Get<Transform>("DetailTab").gameObject);
			DetailTabHelper.FindChildsInToggleHelper();

			// Registered before the manager's own handler, so the page tabs are named before it
			// picks one.
			NormalTabHelper.onChangedTab += updateDetailTab;
		}

		protected override void destroy()
		{
		}

		protected override void overrideShowWindow(bool show)
		{
		}

		protected override void onLocalize()
		{
			if (NormalTabHelper != null)
				updateDetailTab(NormalTabHelper.SelectedTab);
		}

		private void updateDetailTab(E_ShopType shopType)
		{
			if (ItemDataManager.Instance == null || !ItemDataManager.Instance.isShopDetailTab(shopType))
				return;

			List<string> names = ItemDataManager.Instance.GetShopDetailTabNameList(shopType);
			int index = 0;
			foreach (E_DetailShopType detail in Enum.GetValues(typeof(E_DetailShopType)))
			{
				UIToggleHelper toggle = DetailTabHelper.GetToggle(detail);
				if (toggle == null)
					continue;

				bool hasPage = index < names.Count;
				toggle.SetActive(hasPage);
				if (hasPage)
					toggle.DefaultText = names[index];
				index++;
			}
		}
	}
}
