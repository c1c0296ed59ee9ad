/*
 * Hosts the contents shop: it owns the title, tab and material windows and opens one sub-shop per
 * tab. CreateUI records the starting item and selects a tab. A tab change reaches the title window
 * and onChangeTab, which preloads item data for the tab's group, shows the matching sub-shop,
 * hides its siblings and plays the material transition. Destroying this manager also destroys the
 * result UI and all five sub-shops.
 */
using Script.Data.Enum;
using Script.Data.Manager;
using Script.GameSystem;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.ContentsShop.Data;
using Script.UI.CostumeCompose;
using Script.UI.DecomposeShop;
using Script.UI.EnchantShop;
using Script.UI.PetGrowth;
using Script.UI.UpgradeShop;
using System.Collections.Generic;
using UnityEngine;

namespace Script.UI.ContentsShop
{
    public class ContentsShopUIManager : UIManagerSingleton<ContentsShopUIManager>
    {
        #region NguiElement
        public ContentsShopTitleWindow TitleWindow { get; private set; }
        public ContentsShopTabWindow TabWindow { get; private set; }
        public ContentsShopMaterialWindow MaterialWindow { get; private set; }
        public GoldShop.BlockWindow BlockWindow { get; private set; }
        #endregion NguiElement
        #region PrivateField
        /// <summary>
        /// Item handed to the first sub-shop shown after CreateUI; onChangeTab clears it after one
        /// use.
        /// </summary>
        DCharItem StartCharItem;
        /// <summary>
        /// Previous tab; it starts at the enum's default value and decides the transition
        /// direction.
        /// </summary>
        E_ContentsShopTab beforeTab;
        GameObject goUpgradeBG;
        GameObject goPetBG;
        #endregion PrivateField

        protected override void init()
        {
            goUpgradeBG = GetUIContainer.Get<Transform>("upgradeBackground").gameObject;
            goPetBG = GetUIContainer.Get<Transform>("petBackground").gameObject;

            TitleWindow = GetWindow<ContentsShopTitleWindow>();
            TabWindow = GetWindow<ContentsShopTabWindow>();
            MaterialWindow = GetWindow<ContentsShopMaterialWindow>();

            // Subscription order is call order, so the title updates before onChangeTab runs.
            TabWindow.onChangeTab += TitleWindow.onChangeUIName;
            TabWindow.onChangeTab += onChangeTab;

            TitleWindow.ShowWindow();
            TabWindow.ShowWindow();
            MaterialWindow.ShowWindow();
        }

        protected override void destroy()
        {
            // Runs when the shop closes, for example through the title window's back button.
            ContentsResult.ContentsResultUIManager.DestroyUI();

            UpgradeShopUIManager.DestroyUI();
            DecomposeShopUIManager.DestroyUI();
            EnchantShopUIManager.DestroyUI();
            CostumeComposeShopUIManager.DestroyUI();
            PetGrowthShopUIManager.DestroyUI();
        }

        protected override void __setVisible(bool visible)
        {
        }

        public static void CreateUI(E_ContentsShopTab tab, DCharItem charItem)
        {
            CreateUI((instance) =>
            {
                // Set before SelectTab so it is in place when onChangeTab hands it to a sub-shop.
                instance.StartCharItem = charItem;

                instance.TabWindow.SelectTab(tab);

                // Only the background of the selected tab's group is activated; none is
                // deactivated here.
                switch (tab)
                {
                    case E_ContentsShopTab.Upgrade:
                    case E_ContentsShopTab.Decompose:
                    case E_ContentsShopTab.Enchant:
                        instance.goUpgradeBG.SetActive(true);
                        break;

                    case E_ContentsShopTab.Costume:
                    case E_ContentsShopTab.Pet:
                        instance.goPetBG.SetActive(true);
                        break;
                }
            });
        }

        private void onChangeTab(E_ContentsShopTab tab)
        {
            List<int> itemidlist;
            // Each branch asks ItemDataManager for its group's material item data before the
            // sub-shops open.
            switch (tab)
            {
                case E_ContentsShopTab.Upgrade:
                case E_ContentsShopTab.Decompose:
                case E_ContentsShopTab.Enchant:
                    itemidlist = new List<int>();
                    itemidlist.Add(BasisType.GetItemID(E_BasisItem.ITEM_OPTION_INIT_WEAPON));
                    itemidlist.Add(BasisType.GetItemID(E_BasisItem.ITEM_OPTION_INIT_ARMOR));
                    itemidlist.Add(BasisType.GetItemID(E_BasisItem.ITEM_OPTION_INIT_EARRINGS));
                    itemidlist.Add(BasisType.GetItemID(E_BasisItem.ITEM_OPTION_INIT_RING));
                    itemidlist.Add(BasisType.GetItemID(E_BasisItem.ITEM_OPTION_INIT_BRACELET));
                    itemidlist.Add(BasisType.GetItemID(E_BasisItem.ITEM_OPTION_INIT_NECKLACE));
                    itemidlist.Add(BasisType.GetItemID(E_BasisItem.SOUL_B));
                    itemidlist.Add(BasisType.GetItemID(E_BasisItem.SOUL_A));
                    itemidlist.Add(BasisType.GetItemID(E_BasisItem.SOUL_S));
                    itemidlist.Add(BasisType.GetItemID(E_BasisItem.UPGRADE_EXP_STONE));
                    itemidlist.Add(BasisType.GetItemID(E_BasisItem.UPGRADE_LUCKY_STONE));
                    NonCreateSingleton<ItemDataManager>.Instance.ReadItemList(itemidlist);

                    // Each call passes true only for the selected tab, so the matching shop is
                    // created or shown and its siblings in the same group are hidden. Shops of the
                    // other group are not touched here.
                    UpgradeShopUIManager.ShowUI(tab == E_ContentsShopTab.Upgrade, StartCharItem);
                    DecomposeShopUIManager.ShowUI(tab == E_ContentsShopTab.Decompose, StartCharItem);
                    EnchantShopUIManager.ShowUI(tab == E_ContentsShopTab.Enchant, StartCharItem);
                    break;
                case E_ContentsShopTab.Costume:
                case E_ContentsShopTab.Pet:
                    itemidlist = new List<int>();
                    itemidlist.Add(BasisType.GetItemID(E_BasisItem.COSTUME_SHAPE_FIX_SCROLL));
                    itemidlist.Add(BasisType.GetItemID(E_BasisItem.COSTUME_OPTION_FIX_SCROLL));
                    itemidlist.Add(BasisType.GetItemID(E_BasisItem.COSTUME_GRADE_FIX_SCROLL));
                    itemidlist.Add(BasisType.GetItemID(E_BasisItem.PET_FOOD_S));
                    itemidlist.Add(BasisType.GetItemID(E_BasisItem.PET_FOOD_M));
                    itemidlist.Add(BasisType.GetItemID(E_BasisItem.PET_FOOD_L));
                    itemidlist.Add(BasisType.GetItemID(E_BasisItem.PET_UPGRADE_STONE_D));
                    itemidlist.Add(BasisType.GetItemID(E_BasisItem.PET_UPGRADE_STONE_C));
                    itemidlist.Add(BasisType.GetItemID(E_BasisItem.PET_UPGRADE_STONE_B));
                    itemidlist.Add(BasisType.GetItemID(E_BasisItem.PET_UPGRADE_STONE_A));
                    NonCreateSingleton<ItemDataManager>.Instance.ReadItemList(itemidlist);

                    CostumeComposeShopUIManager.ShowUI(tab == E_ContentsShopTab.Costume, StartCharItem);
                    PetGrowthShopUIManager.ShowUI(tab == E_ContentsShopTab.Pet, StartCharItem);
                    break;
            }


            // Compares enum values. Moving to a tab with an equal or lower value plays the out
            // animation, and a higher one plays the in animation. Example: with beforeTab at value
            // 2 and tab at value 1, PlayOutAni runs. The material window ignores its very first
            // call.
            if (tab <= beforeTab)
                MaterialWindow.PlayOutAni();
            else
                MaterialWindow.PlayInAni();

            beforeTab = tab;
            // Cleared so later tab changes open their shop without the starting item.
            StartCharItem = null;
        }
    }
}
