/*
 * A dialog that picks how many of one pet food to use. ShowWindow reads the owned amount from the
 * inventory, clamps the starting count to between 0 and that amount, fills the icon, name and
 * owned count, and opens. Minus and plus move the count by one within the same bounds. OK hides
 * the window and hands the food and count to onUpdateFoodCount. Close and Cancel hide it without
 * calling back, so the count is dropped.
 */
using System;

using Script.Data.Enum;
using Script.Data.Manager;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;

namespace Script.UI.PetGrowth
{
    /// <summary>
    /// Chooses how much of one pet food goes into a growth, up to the amount owned.
    /// </summary>
    public class PetFoodWindow : WindowObject
    {
        private UIButtonHelper btnClose;
        private UIButtonHelper btnCancel;
        private UIButtonHelper btnOK;
        private UIButtonHelper btnMinus;
        private UIButtonHelper btnPlus;
        private UIItem foodItem;
        private UILabel labelName;
        private UILabel labelHave;
        private UILabel labelCount;

        private E_BasisItem food;
        /// <summary>
        /// haveCount is the upper bound; after ShowWindow and changeCount, inputCount always lies
        /// between 0 and haveCount.
        /// </summary>
        private int haveCount;
        private int inputCount;

        /// <summary>
        /// OK was pressed: the food and the amount chosen.
        /// </summary>
        public Action<E_BasisItem, int> onUpdateFoodCount;

        protected override void init()
        {
            btnClose = GetUIContainer.Get<UIButtonHelper>("BtnClose");
            btnCancel = GetUIContainer.Get<UIButtonHelper>("BtnCancel");
            btnOK = GetUIContainer.Get<UIButtonHelper>("BtnOK");
            btnMinus = GetUIContainer.Get<UIButtonHelper>("BtnMinus");
            btnPlus = GetUIContainer.Get<UIButtonHelper>("BtnPlus");
            foodItem = GetUIContainer.Get<UIItem>("FoodItem");
            labelName = GetUIContainer.Get<UILabel>("LabelName");
            labelHave = GetUIContainer.Get<UILabel>("LabelHave");
            labelCount = GetUIContainer.Get<UILabel>("LabelCount");

            // Close and Cancel share one handler, and neither one reports a count.
            EventDelegate.Add(btnClose.onClick, onClickClose);
            EventDelegate.Add(btnCancel.onClick, onClickClose);
            EventDelegate.Add(btnOK.onClick, onClickOK);
            EventDelegate.Add(btnMinus.onClick, () => changeCount(-1));
            EventDelegate.Add(btnPlus.onClick, () => changeCount(1));
        }

        protected override void destroy()
        {
        }

        protected override void overrideShowWindow(bool show)
        {
        }

        protected override void onLocalize()
        {
            btnCancel.ButtonText = LocalUtil.ToText(E_LocalizeKey.A95);
            btnOK.ButtonText = LocalUtil.ToText(E_LocalizeKey.A94);
        }

        /// <summary>
        /// Opens for one food with the amount chosen so far.
        /// </summary>
        public void ShowWindow(E_BasisItem food, int count)
        {
            this.food = food;

            int itemID = BasisType.GetItemID(food);
            DCharItem charItem = NonCreateSingleton<InventoryManager>.Instance.GetItem(ItemPos.INVEN, itemID);
            // A food the player does not own counts as 0, which forces the count to 0 and disables
            // both buttons.
            haveCount = charItem != null ? charItem.size : 0;
            // Example: a request for 12 with 8 owned starts at 8; a request for -3 starts at 0.
            inputCount = Math.Max(0, Math.Min(count, haveCount));

            if (foodItem != null)
            {
                foodItem.viewCountZero = true;
                foodItem.SetData(itemID, haveCount);
            }
            Script.Data.Item.Item item = ItemDataManager.Instance.GetItem(itemID);
            UICustomUtils.SetText(labelName, item != null ? item.Name : string.Empty);
            UICustomUtils.SetText(labelHave, haveCount.ToString());

            // This calls the base window's bool overload, not this method.
            ShowWindow(true);
            updateWindow();
        }

        private void updateWindow()
        {
            UICustomUtils.SetText(labelCount, inputCount.ToString());
            // At 0 minus is disabled, and at haveCount plus is disabled.
            btnMinus.isEnabled = inputCount > 0;
            btnPlus.isEnabled = inputCount < haveCount;
        }

        private void changeCount(int add)
        {
            _playEffect(E_SoundPath.BtnSelect01);
            // The clamp holds even if a disabled button still fires.
            inputCount = Math.Max(0, Math.Min(inputCount + add, haveCount));
            updateWindow();
        }

        private void onClickClose()
        {
            _playEffect(E_SoundPath.BtnBack01);
            ShowWindow(false);
        }

        private void onClickOK()
        {
            _playEffect(E_SoundPath.BtnSelect01);
            // The window is already hidden when the callback runs.
            ShowWindow(false);
            CustomUtils.Execute(onUpdateFoodCount, food, inputCount);
        }
    }
}
