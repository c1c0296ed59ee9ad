/*
 * A list cell for a hair, face or dye item in avatar changing. The selection for each category
 * lives in static fields shared by every cell. A click sets that category's id to this item, or
 * back to 0 if it was already selected, then the clicked cell refreshes its own highlight two
 * frames later. Other cells re-check their highlight only when SetData is called on them. SetData
 * fills the cell, refreshes the highlight, and shows a lock if the item matches what the player
 * already wears.
 */
using Script.Data.Enum;
using Script.Data.Item;
using System.Collections;
using UnityEngine;
namespace Script.UI.Common
{
    /// <summary>
    /// 아바타 변경시 사용하는 외모 아이템 UI
    /// </summary>
    public class UIBeautyItem : MonoBehaviour, IWrapContent<ShopItem>
    {
        /// <summary>
        /// Values of item_type.Key matched by the switches below. An item whose key matches none of
        /// them is never selected by a click.
        /// </summary>
        private const int HairKey = 22;

        private const int FaceKey = 23;

        private const int DyeKey = 24;

        public ShopItem ShopItem { get; private set; }

        public UIItem UIItem;

        public GameObject goSelect;

        public GameObject goLock;

        public UIButtonHelper button;

        /// <summary>
        /// 0 means nothing selected in that category. The values persist across cells and list
        /// refreshes until InitSelectedItem resets them.
        /// </summary>
        static int SelectedHair = 0;

        static int SelectedFace = 0;

        static int SelectedDye = 0;

        /// <summary>
        /// With null, all three categories reset. Otherwise only the category whose Key matches
        /// resets, and other keys change nothing.
        /// </summary>
        public static void InitSelectedItem(ItemType type = null)
        {
            if (type == null)
            {
                SelectedHair = 0;
                SelectedFace = 0;
                SelectedDye = 0;
                return;
            }

            switch (type.Key)
            {
                case HairKey:
                    SelectedHair = 0;
                    break;

                case FaceKey:
                    SelectedFace = 0;
                    break;

                case DyeKey:
                    SelectedDye = 0;
                    break;
            }
        }

        private void Awake()
        {
            goSelect.SetActive(false);
            EventDelegate.Add(button.onClick, OnClickItem);
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void OnClickItem()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01, 0f);
            if (ShopItem != null)
            {
                switch (ShopItem.mItem.item_type.Key)
                {
                    case HairKey:

                        // Clicking the selected item deselects it. With SelectedHair at 0,
                        // clicking hair 105 sets it to 105, and clicking again sets it back to 0.
                        if (ShopItem.mItem.item_id == SelectedHair)
                        {
                            SelectedHair = 0;
                        }
                        else
                        {
                            SelectedHair = ShopItem.mItem.item_id;
                        }

                        break;

                    case FaceKey:

                        if (ShopItem.mItem.item_id == SelectedFace)
                        {
                            SelectedFace = 0;
                        }
                        else
                        {
                            SelectedFace = ShopItem.mItem.item_id;
                        }

                        break;

                    case DyeKey:

                        if (ShopItem.mItem.item_id == SelectedDye)
                        {
                            SelectedDye = 0;
                        }
                        else
                        {
                            SelectedDye = ShopItem.mItem.item_id;
                        }

                        break;
                }
            }

            // Restarting by name means rapid clicks leave only one pending check. The string must
            // match the coroutine's method name exactly.
            StopCoroutine("SelctedCheck");
            StartCoroutine("SelctedCheck");


        }

        private IEnumerator SelctedCheck()
        {
            yield return null; // 한번 쉬어서 체크
            yield return null; // 한번 쉬어서 체크
            SelectedCheck();
        }

        private void SelectedCheck()
        {
            // Stays 0 for an unmatched key, so such a cell is highlighted only if its item id is
            // 0.
            int itemID = 0;

            if (ShopItem != null)
            {
                switch (ShopItem.mItem.item_type.Key)
                {
                    case HairKey:
                        itemID = SelectedHair;
                        break;
                    case FaceKey:
                        itemID = SelectedFace;
                        break;
                    case DyeKey:
                        itemID = SelectedDye;
                        break;
                }

                goSelect.SetActive(ShopItem.mItem.item_id == itemID);
            }
            else
            {
                goSelect.SetActive(false);
            }
        }

        public void SetData(ShopItem item)
        {
            // A null item leaves the previous item and its display unchanged.
            if (item == null)
            {
                return;
            }
               

            ShopItem = item;
            UIItem.SetData(ShopItem);

            SelectedCheck();

            //내가가진 아바타 타입이랑 비교 해봐서 같으면 전부 락 처리

            bool locking = false;
            // The lock uses ItemType comparisons while the selection uses Key values.
            if (ShopItem.item_type == ItemType.FACE)
            {
                locking = ShopItem.mItem.item_id == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Face;
            }
            else if (ShopItem.item_type == ItemType.HAIR)
            {
                locking = ShopItem.mItem.item_id == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Hair;
            }
            else if (ShopItem.item_type == ItemType.DYE)
            {
                // A dye item's mItem must be a BeautyItem; otherwise the as-cast yields null and
                // reading HairColor throws.
                locking = (ShopItem.mItem as BeautyItem).HairColor == SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.HairColor;
            }

            goLock.SetActive(locking);
        }
    }
}
