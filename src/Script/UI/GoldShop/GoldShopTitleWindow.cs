/*
 * Keeps the gold shop's header label in step with the open tab, and closes the whole shop from its
 * back button. UpdateShopName stores the tab before it touches the label, so a call made before
 * init has found the label is not lost. onLocalize repeats that call with the stored tab, which
 * also rebuilds both texts when the language changes.
 */
using Script.Data.Enum;
using Script.UI.Base;

namespace Script.UI.GoldShop
{
    /// <summary>
    /// The gold shop's header: the screen name with the open tab, and the back button that closes
    /// the screen.
    /// </summary>
    public class GoldShopTitleWindow : WindowObject
    {
        private UILabel labelUIName;
        private E_GoldShopType shopType;

        protected override void init()
        {
            labelUIName = GetUIContainer.Get<UILabel>("labelUIName");
            UIButton btnBack = GetUIContainer.Get<UIButton>("btnBack");

            EventDelegate.Add(btnBack.onClick, () =>
            {
                SoundManager.Instance.PlayEffect(E_SoundPath.BtnBack01);
                // The back button destroys the whole shop UI through its manager, not just this
                // header.
                UIManagerSingleton<GoldShopUIManager>.DestroyUI();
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
            UpdateShopName(shopType);
        }

        /// <summary>
        /// Shows the name of a tab after the shop's name.
        /// </summary>
        public void UpdateShopName(E_GoldShopType shopType)
        {
            this.shopType = shopType;
            if (labelUIName == null)
            {
                return;
            }

            labelUIName.text = LocalUtil.ToText(E_LocalizeKey.A248) + " - " + LocalUtil.ToText(getTabKey(shopType));
        }

        private static E_LocalizeKey getTabKey(E_GoldShopType shopType)
        {
            switch (shopType)
            {
                case E_GoldShopType.Decompose: return E_LocalizeKey.A203;
                case E_GoldShopType.Soul: return E_LocalizeKey.A669;
                case E_GoldShopType.Costume: return E_LocalizeKey.A170;
                case E_GoldShopType.Pet: return E_LocalizeKey.A171;
                // Upgrade, and any type not listed, falls to A202, the same key the tab bar gives
                // the Upgrade tab.
                default: return E_LocalizeKey.A202;
            }
        }
    }
}
