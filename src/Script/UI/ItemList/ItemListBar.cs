/*
 * One row of the item list. It draws a box drop entry's gift as an item icon with its description
 * text, and toggles itself through the object reference cached in Awake.
 */
using Script.Data.BoxDrop;
using Script.UI.Common;
using UnityEngine;

namespace Script.UI.ItemList
{
    public class ItemListBar : FindComponent, IWrapContent<BoxDropData>
    {
        [SerializeField]
        UIItem uiItem = null;

        [SerializeField]
        UILabel labelItemName = null;

        GameObject myGameObject = null;

        private void Awake()
        {
            myGameObject = gameObject;
        }

        public void SetActive(bool isActive)
        {
            CustomUtils.SetActive(myGameObject, isActive);
        }

        public void SetData(BoxDropData data)
        {
            uiItem.SetData(data.giftObject);
            labelItemName.text = CustomUtils.TakeGiftDescription(data.giftObject, false, false);
        }

        public override void Find()
        {
            uiItem = this.FindByName<UIItem>("Item");
            // The item is found by the child name "Item"; the label field is filled by the
            // helper's field lookup.
            FindComponentUtil.FindField<UILabel>(this);
        }
    }
}
