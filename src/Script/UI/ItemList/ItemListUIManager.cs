/*
 * Opens the item list window on init and hooks its close callback, so closing the window destroys
 * this whole UI manager.
 */
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;
using UnityEngine;

namespace Script.UI.ItemList
{
    public class ItemListUIManager : UIManagerSingleton<ItemListUIManager>
    {
        protected override void init()
        {
            var window = GetWindow<ItemListWindow>();
            window.ShowWindow();
            window.onClose = onClose;
        }

        protected override void destroy()
        {

        }

        protected override void __setVisible(bool visible)
        {

        }

        void onClose()
        {
            DestroyUI();
        }

    }
}
