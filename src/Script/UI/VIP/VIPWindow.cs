/*
 * Top-level VIP window with a main tab strip and a shop sub-tab strip, both driven through the VIP
 * UI manager. Changing the main tab shows or hides the sub-tab strip and asks the manager to show
 * the matching window. Choosing a sub-tab sets the manager's shop data.
 */
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.VIP.Sub;
using UnityEngine;
using Script.Data.Enum;
using Script.UI.CashShop;

namespace Script.UI.VIP
{
    public class VIPWindow : WindowObject
    {
        private UIButton btnClose;
        private UIToggleHelper myLevel;
        private UIToggleHelper shop;
        private TabHelper<E_TabMode> normalTab;
        private TabHelper<E_DetailShopType> detailTab;

        protected override void init()
        {
            this.btnClose = this.GetUIContainer.Get<UIButton>("btnClose");
            this.normalTab = new TabHelper<E_TabMode>(this.GetUIContainer.Get<Transform>("NormalTab").gameObject);
            this.detailTab = new TabHelper<E_DetailShopType>(this.GetUIContainer.Get<Transform>("DetailTab").gameObject);

            this.normalTab.FindChildsInToggleHelper();
            this.detailTab.FindChildsInToggleHelper();

            // Closing destroys the whole VIP UI instead of hiding this window.
            EventDelegate.Add(this.btnClose.onClick, () =>
            {
                UIManagerSingleton<VIPUIManager>.DestroyUI();
            });

            // Handlers run in subscription order, so the sub-tab strip is shown or hidden before
            // the manager switches windows.
            this.normalTab.onChangedTab += this.UpdateWindow;
            this.normalTab.onChangedTab += UIManagerSingleton<VIPUIManager>.Instance.ShowWindow;

            // Entering the shop tab always starts on Detail01.
            this.normalTab.AddCallBack(E_TabMode.Shop, () => { UIManagerSingleton<VIPUIManager>.Instance.SetShopData(E_DetailShopType.Detail01); });
            this.detailTab.onChangedTab += (tab) => { UIManagerSingleton<VIPUIManager>.Instance.SetShopData(tab); };

            // The shop tab toggle is hidden from the start.
            this.normalTab.GetToggle(E_TabMode.Shop).SetActive(false);
        }

        protected override void destroy()
        {
        }

        private void UpdateWindow(E_TabMode tab)
        {
            this.detailTab.SetActive(tab == E_TabMode.Shop);
        }

        protected override void overrideShowWindow(bool show)
        {
        }

        protected override void onLocalize()
        {
            this.normalTab.GetToggle(E_TabMode.MyLevel).LocalKey = E_LocalizeKey.A679;
            this.normalTab.GetToggle(E_TabMode.Shop).LocalKey = E_LocalizeKey.A680;

            // All six detail toggles are hidden here, again on every localization pass.
            this.detailTab.GetToggle(E_DetailShopType.Detail01).SetActive(false);
            this.detailTab.GetToggle(E_DetailShopType.Detail02).SetActive(false);
            this.detailTab.GetToggle(E_DetailShopType.Detail03).SetActive(false);
            this.detailTab.GetToggle(E_DetailShopType.Detail04).SetActive(false);
            this.detailTab.GetToggle(E_DetailShopType.Detail05).SetActive(false);
            this.detailTab.GetToggle(E_DetailShopType.Detail06).SetActive(false);
        }
    }
}
