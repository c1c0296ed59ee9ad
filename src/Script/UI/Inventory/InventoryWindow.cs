/*
 * Frames the inventory with a title, a close button and four tab toggles. Close destroys the whole
 * inventory UI rather than just hiding this window. Each toggle forwards its mode through
 * onChangedInvenMode, but only when that toggle is the one turning on.
 */
using UnityEngine;
using Script.UI.Common;
using Script.UI.Base;
using Script.Data.Enum;

namespace Script.UI.Inventory
{
    public class InventoryWindow : WindowObject
    {
        /// <summary>
        /// Receives the mode of the tab that has just been switched on.
        /// </summary>
        public System.Action<E_InvenMode> onChangedInvenMode { get; set; }

        private UILabel labelUIName;
        private UIButton btnClose;
        private UIToggleHelper bag;
        private UIToggleHelper costume;
        private UIToggleHelper pet;
        private UIToggleHelper storage;

        protected override void init()
        {
            labelUIName = GetUIContainer.Get<UILabel>("labelUIName");
            btnClose = GetUIContainer.Get<UIButton>("btnClose");
            bag = GetUIContainer.Get<UIToggleHelper>("bag");
            costume = GetUIContainer.Get<UIToggleHelper>("costume");
            pet = GetUIContainer.Get<UIToggleHelper>("pet");
            storage = GetUIContainer.Get<UIToggleHelper>("storage");

            EventDelegate.Add(btnClose.onClick,
                () =>
                {
                    // The whole inventory UI is destroyed, not just this window.
                    UIManagerSingleton<InventoryUIManager>.DestroyUI();
                    SoundManager.Instance.PlayEffect(E_SoundPath.BtnBack01);
                });
            EventDelegate.Add(bag.onChange,
                () =>
                {
                    actionInvenMode(E_InvenMode.Bag);
                });
            EventDelegate.Add(costume.onChange,
                () =>
                {
                    actionInvenMode(E_InvenMode.Costume);
                });
            EventDelegate.Add(pet.onChange,
                () =>
                {
                    actionInvenMode(E_InvenMode.Pet);
                });
            EventDelegate.Add(storage.onChange,
                () =>
                {
                    actionInvenMode(E_InvenMode.Storage);
                });
        }

        protected override void destroy() { }
        
        protected override void overrideShowWindow(bool show) {}
       
        protected override void onLocalize()
        {
            labelUIName.text = LocalUtil.ToText(E_LocalizeKey.A169);
            bag.LocalKey = E_LocalizeKey.A168;
            costume.LocalKey = E_LocalizeKey.A170;
            pet.LocalKey = E_LocalizeKey.A171;
            storage.LocalKey = E_LocalizeKey.A172;
        }
        
        private void actionInvenMode(E_InvenMode invenMode)
        {
            // A tab switch raises onChange on the toggle turning off and the one turning on;
            // UIToggle.current is the one changing, so only the newly selected tab reports and one
            // switch gives one callback.
            if (UIToggle.current.value)
                CustomUtils.Execute(onChangedInvenMode, invenMode);
        }
    }
}
