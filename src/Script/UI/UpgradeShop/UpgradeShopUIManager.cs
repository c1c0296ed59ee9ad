/*
 * Assembles the upgrade shop screen from three windows and wires them together. Tab changes are
 * sent to the upgrade window, and the lucky stone count confirmed in LuckyStoneWindow goes to
 * UpgradeWindow.UpdateLuckyStoneCount. Init also shows the tab and upgrade windows and requests
 * item data for the exp and lucky stones. SetData and UpdateNewItem are forwarded to the upgrade
 * window.
 */
using Script.UI.ContentsShop;
using Script.Data.Enum;

namespace Script.UI.UpgradeShop
{
    /// <summary>
    /// 강화상점 UI 관련 매니저
    /// </summary>
    public class UpgradeShopUIManager : ContentsUIManagerBase<UpgradeShopUIManager>
    {
        public UpgradeShopUIManager()
        {
        }

        //================================================================
        //	프로퍼티
        //================================================================

        public UpgradeShopTabWindow TabWindow { get; private set; }
        public UpgradeShopWindow UpgradeWindow { get; private set; }
        public LuckyStoneWindow LuckyWindow { get; private set; }

        //================================================================
        //	메서드
        //================================================================

        protected override void init()
        {
            this.TabWindow = GetWindow<UpgradeShopTabWindow>();
            this.UpgradeWindow = GetWindow<UpgradeShopWindow>();
            this.LuckyWindow = GetWindow<LuckyStoneWindow>();
            // 초기화
            this.TabWindow.onChangeTab += this.UpgradeWindow.onChangeTab;
            this.LuckyWindow.onUpdateLuckyStoneCount += this.UpgradeWindow.UpdateLuckyStoneCount;
            this.TabWindow.ShowWindow(true);
            this.UpgradeWindow.ShowWindow(true);

            // 아이템 정보 요청
            System.Collections.Generic.List<int> itemList = new System.Collections.Generic.List<int>();
            itemList.Add(BasisType.GetItemID(E_BasisItem.UPGRADE_EXP_STONE));
            itemList.Add(BasisType.GetItemID(E_BasisItem.UPGRADE_LUCKY_STONE));
            // Asks ItemDataManager to read data for the two stone items that the shop uses as
            // materials.
            NonCreateSingleton<Script.Data.Manager.ItemDataManager>.Instance.ReadItemList(itemList);

            // The base init runs last, after the windows are assigned and wired.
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
            // Material window events are set up before the main item is assigned.
            this.UpgradeWindow.InitMaterilWindowEvent();
            this.UpgradeWindow.SetMainItem(charItem);
        }

        public override void UpdateNewItem()
        {
            this.UpgradeWindow.UpdateNewItem();
        }
    }
}
