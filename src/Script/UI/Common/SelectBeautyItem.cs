/*
 * Shows one chosen beauty shop item in a slot. SetData fills the item view, price and name and
 * shows the icon at full opacity. onClickDelete, triggered by the delete button or by null data,
 * empties the slot, dims the icon to 40% alpha and clears ShopItem. Awake wires the delete
 * button's handlers and empties the slot once at startup.
 */
using Script.Data.Enum;
using Script.Data.Item;
using UnityEngine;

namespace Script.UI.Common
{
    public class SelectBeautyItem : MonoBehaviour
    {
        public UIItem UIItem;

        public UILabel LabelPrice;
        public UILabel LabelItemType;
        public UILabel LabelItemName;

        public UIButtonHelper BtnDelete;

        public UISprite icon;
        public ShopItem ShopItem { get; private set; }

        private void Awake()
        {
            if(BtnDelete != null)
            {
                EventDelegate.Add(BtnDelete.onClick, onClickDelete);
                EventDelegate.Add(BtnDelete.onClick, () => { SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01, 0f); });
                // Starts the slot empty. This only happens when a delete button is assigned, and
                // it also shows the loading overlay briefly.
                onClickDelete();
            }
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void SetData(ShopItem item)
        {
            // A null item empties the slot rather than leaving the previous item's data on screen.
            if (item == null)
            {
                onClickDelete();
                return;
            }

            ShopItem = item;

            UIItem.SetData(item);
            LabelPrice.text = item.cost.ToString();
            LabelItemName.text = item.Name;

            if (icon != null)
            {
                icon.color = new Color(1, 1, 1, 1);
            }

            UIItem.SetActive(true);
        }

        public void onClickDelete()
        {
            // Every clear shows the loading overlay for 0.1 seconds, including the one from Awake
            // and from SetData(null).
            GlobalLoadingPig.Show(0.1f);

            UIItem.SetActive(false);
            LabelPrice.text = "0";
            LabelItemName.text = string.Empty;

            if (icon != null)
            {
                icon.color = new Color(1, 1, 1, 0.4f);
            }
            // Cleared last, so ShopItem is null only after the visuals have been reset.
            ShopItem = null;
        }
    }
}
