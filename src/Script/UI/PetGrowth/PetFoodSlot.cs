/*
 * One food slot for pet growth, showing a food item, its name, the put-in count and a plus button.
 * InitData binds the slot to a food type, loads its inventory stack, resets inputCount to 0 and
 * disables the button. UpdateNewItem re-reads the stack for the same type, and UpdateData enables
 * the button only while the shown item count is above 0, then refreshes the count label. This
 * class only resets inputCount and displays it.
 */
using UnityEngine;

using Script.UI.Common;
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.Data.Manager;

namespace Script.UI.PetGrowth
{
    public class PetFoodSlot : BaseLocalizeLabel
    {
        public UIItem FoodItem;
        public UILabel LabelItemName;
        public UILabel LabelInputCount;
        public UIButtonHelper BtnPlus;

        public E_BasisItem basisItem;
        public System.Action onClickFood;
        public int inputCount = 0;

        protected override void Awake()
        {
            base.Awake();
            EventDelegate.Add(BtnPlus.onClick, () =>
            {
                _playEffect(E_SoundPath.BtnSelect01);
                // onClickFood is called without a null check, so the owner must assign it before
                // the button can be pressed.
                onClickFood();
            });
        }

        public void InitData(E_BasisItem basisItem)
        {
            this.basisItem = basisItem;
            int itemID = BasisType.GetItemID(basisItem);
            var charItem = InventoryManager.Instance.GetItem(ItemPos.INVEN, itemID);
            DGiftObject giftObject = charItem != null ? new DGiftObject(false, 1, itemID, 0, charItem.size) : new DGiftObject(false, 1, itemID, 0);

            FoodItem.SetData(giftObject);
            inputCount = 0;

            LabelItemName.text = ItemDataManager.Instance.GetItem(itemID).Name;
            LabelInputCount.text = inputCount.ToString();
            // The button stays disabled after InitData even when food is held, until UpdateData
            // runs.
            BtnPlus.isEnabled = false;
        }

        public void UpdateNewItem()
        {
            // This reuses basisItem stored by InitData, so InitData must come first.
            int itemID = BasisType.GetItemID(basisItem);
            var charItem = InventoryManager.Instance.GetItem(ItemPos.INVEN, itemID);
            DGiftObject giftObject = charItem != null ? new DGiftObject(false, 1, itemID, 0, charItem.size) : new DGiftObject(false, 1, itemID, 0);

            FoodItem.SetData(giftObject);
        }

        public void UpdateData()
        {
            BtnPlus.isEnabled = FoodItem.GiftObject.item_count > 0;
            LabelInputCount.text = inputCount.ToString();
        }

        protected override void onLocalize()
        {
        }

        public override void Find()
        {
            FoodItem = this.FindByName<UIItem>("FoodItem");
            LabelItemName = this.FindByName<UILabel>("LabelItemName");
            LabelInputCount = this.FindByName<UILabel>("LabelInputCount");
            BtnPlus = this.FindByName<UIButtonHelper>("BtnPlus");
        }
    }
}
