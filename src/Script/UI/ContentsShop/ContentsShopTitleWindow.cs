/*
 * Shows the shop title and a back button; the button closes the whole contents shop through its UI
 * manager.
 */
using Script.UI.Base;
using Script.Data.Enum;
using Script.UI.ContentsShop.Data;

namespace Script.UI.ContentsShop {
    public class ContentsShopTitleWindow : WindowObject
    {
        #region NguiElement
        UILabel labelUIName;
        UIButton btnBack;
        #endregion NguiElement

        protected override void init()
        {
            labelUIName = GetUIContainer.Get<UILabel>("LabelUIName");
            btnBack = GetUIContainer.Get<UIButton>("BtnBack");

            EventDelegate.Add(btnBack.onClick, () =>
            {
                // Destroying ContentsShopUIManager also closes every sub-shop in its destroy.
                ContentsShopUIManager.DestroyUI();
            });
        }

        protected override void destroy()
        {
        }

        protected override void overrideShowWindow(bool show)
        {
        }

        protected override void onLocalize()
        {
        }

        /// <summary>
        /// Subscribed to tab changes. The equipment tabs share one title and the costume and pet
        /// tabs another; any other tab leaves the text unchanged.
        /// </summary>
        public void onChangeUIName(E_ContentsShopTab tab)
        {
            switch (tab)
            {
                case E_ContentsShopTab.Upgrade:
                case E_ContentsShopTab.Decompose:
                case E_ContentsShopTab.Enchant:
                    labelUIName.text = LocalUtil.ToText(E_LocalizeKey.A248);
                    break;
                case E_ContentsShopTab.Costume:
                case E_ContentsShopTab.Pet:
                    labelUIName.text = LocalUtil.ToText(E_LocalizeKey.A1019);
                    break;
            }
        }
    }
}
