/*
 * Pet growth shop screen that owns the main growth window plus lucky stone and pet food picker
 * windows. init fetches all three windows, routes count changes from the two pickers into the main
 * window, shows the main window, then runs the base init. SetData resets the material window
 * events before setting the main item, and UpdateNewItem forwards inventory refreshes to the main
 * window.
 */
using UnityEngine;

using Script.Data.Enum;
using Script.UI.Common;
using Script.UI.ContentsShop;
using Script.UI.Base;
using Script.UI.UpgradeShop;
using Script.GameSystem.Manager;
using Script.Data.Manager;

namespace Script.UI.PetGrowth
{
    public class PetGrowthShopUIManager : ContentsUIManagerBase<PetGrowthShopUIManager>
    {
        public PetGrowthShopWindow PetGrowthShopWindow { get; private set; }
        public LuckyStoneWindow LuckyWindow { get; private set; }
        public PetFoodWindow PetFoodWindow { get; private set; }

        protected override void init()
        {
            PetGrowthShopWindow = GetWindow<PetGrowthShopWindow>();
            LuckyWindow = GetWindow<LuckyStoneWindow>();
            PetFoodWindow = GetWindow<PetFoodWindow>();

            // The pickers report new counts through these events, so the main window updates
            // without either picker holding a reference to it.
            LuckyWindow.onUpdateLuckyStoneCount += PetGrowthShopWindow.UpdateLuckyStoneCount;
            PetFoodWindow.onUpdateFoodCount += PetGrowthShopWindow.UpdateFoodCount;

            PetGrowthShopWindow.ShowWindow(true);

            base.init();
        }

        protected override void destroy()
        {
            base.destroy();
        }

        protected override void __setVisible(bool visible)
        {
        }

        protected override void SetData(DCharItem charItem)
        {
            PetGrowthShopWindow.InitMaterilWindowEvent();
            PetGrowthShopWindow.SetMainItem(charItem);
        }

        public override void UpdateNewItem()
        {
            PetGrowthShopWindow.UpdateNewItem();
        }
    }
}
