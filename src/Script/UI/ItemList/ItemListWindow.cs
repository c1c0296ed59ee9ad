/*
 * Lists the possible drops of the gold key box in a recycled scroll view. Each show reloads the
 * list from the item data manager through the wrap helper. The close button only raises onClose,
 * so teardown is left to whoever set it.
 */
using Script.Data.Enum;
using Script.Data.Manager;
using Script.UI.Base;
using System;
using UnityEngine;

namespace Script.UI.ItemList
{
    public class ItemListWindow : WindowObject
    {
        UIButton btnClose = null;
        UIWrapContentTwoHelper<ItemListBar, Script.Data.BoxDrop.BoxDropData> wrapContentHelper = null;

        public System.Action onClose { get; set; }

        protected override void init()
        {
            btnClose = GetUIContainer.Get<UIButton>("btnClose");
            var wrapContent = GetUIContainer.Get<UIWrapContentAdvancedTwo>("wrapContent");
            // The helper pairs the scroll view with ItemListBar rows, and each row receives one
            // BoxDropData.
            wrapContentHelper = UIWrapContentTwoHelper<ItemListBar, Script.Data.BoxDrop.BoxDropData>.NewInstance(wrapContent);

            EventDelegate.Add(btnClose.onClick, onClickedBtnClose);

        }

        protected override void destroy()
        {

        }

        protected override void overrideShowWindow(bool show)
        {
            if (show)
            {
                updateWindow();
            }
        }

        protected override void onLocalize()
        {
            
        }

        void onClickedBtnClose()
        {
            CustomUtils.Execute(onClose);
        }

        void updateWindow()
        {
            // Without the item data manager the list stays as last shown.
            if (NonCreateSingleton<ItemDataManager>.Instance == null)
                return;

            // The box's item id comes from basis data for the gold key.
            int itemCode = BasisType.GetItemID(E_BasisItem.GOLD_KEY);

            wrapContentHelper.SetData(NonCreateSingleton<ItemDataManager>.Instance.GetBoxDropDataList(itemCode, true));
        }
    }
}
