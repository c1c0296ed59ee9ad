/*
 * Base for each sub-shop manager. ShowUI creates or shows the singleton and feeds it an item.
 * While alive, it records the latest non-joinable item added to the inventory in AddItem.
 * Subclasses supply SetData and UpdateNewItem.
 */
using Script.GameSystem;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.ContentsResult;

namespace Script.UI.ContentsShop
{
    public abstract class ContentsUIManagerBase<T> : UIManagerSingleton<T> where T : ContentsUIManagerBase<T>
    {
        public DCharItem AddItem = null;

        protected abstract void SetData(DCharItem charItem);

        public static void ShowUI(bool show, DCharItem charItem = null)
        {
            // Showing an uncreated manager creates it, sets data in the create callback and closes
            // the result UI. An existing one is shown or hidden and gets data only when shown.
            // Hiding an uncreated one does nothing.
            if (show && !IsCreated)
            {
                CreateUI((instance) =>
                {
                    instance.SetData(charItem);
                });

                //결과연출 UI닫음
                if (ContentsResultUIManager.IsCreated)
                    ContentsResultUIManager.DestroyUI();
            }
            else if(IsCreated)
            {
                Instance.SetVisible(show);

                if (show)
                    Instance.SetData(charItem);
            }
        }

        protected override void init()
        {
            InventoryManager inven = NonCreateSingleton<InventoryManager>.Instance;
            // Removed again in destroy so the inventory keeps no handler for a destroyed manager.
            inven.onAddItem += OnAddItem;
        }

        protected override void destroy()
        {
            InventoryManager inven = NonCreateSingleton<InventoryManager>.Instance;
            inven.onAddItem -= OnAddItem;
        }

        public abstract void UpdateNewItem();

        public void OnAddItem(DCharItem charItem)
        {
            if (charItem == null) return;
            // Joinable items are skipped, and only the most recent qualifying item is kept.
            if (charItem.mItem.item_type.IsJoinable) return;

            AddItem = charItem;
        }
    }
}
