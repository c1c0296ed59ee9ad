/*
 * Shows the player's items for one item position in a scrolling grid of slots and reports a tapped
 * slot through onClickedItem. ShowWindow(ItemPos) fetches the list, drops items the player's job
 * cannot use and sealed items, and sets the title. Showing the window then calls
 * SortBasedOnScrollMovement, which drives onInitializeItem for each row to fill its slots from
 * haveItemList.
 */
using UnityEngine;
using System.Collections.Generic;
using Script.UI.Common;
using Script.UI.Base;
using Script.GameSystem.Manager;
using Script.Data.Enum;

namespace Script.UI.Inventory
{
    public class HaveItemListWindow : WindowObject
    {
        public System.Action onCloseWindow { get; set; }
        public System.Action<DCharItem> onClickedItem { get; set; }

        private UIButton btnClose;
        private UILabel labelUIName;
        private UIWrapContentAdvanced mWrapContent;
        private UIItemSlotList itemSlotList;

        /// <summary>
        /// Replaced on each ShowWindow and may become null when no InventoryManager exists;
        /// onInitializeItem treats null as empty.
        /// </summary>
        private List<DCharItem> haveItemList = new List<DCharItem>();

        protected override void init()
        {
            btnClose = GetUIContainer.Get<UIButton>("btnClose");
            labelUIName = GetUIContainer.Get<UILabel>("labelUIName");
            mWrapContent = GetUIContainer.Get<UIWrapContentAdvanced>("mWrapContent");
            itemSlotList = GetUIContainer.Get<UIItemSlotList>("itemSlotList");

            mWrapContent.onInitializeItem = onInitializeItem;
            // Culling is turned off, so rows outside the view stay active.
            mWrapContent.cullContent = false;
            EventDelegate.Add(btnClose.onClick,
                () =>
                {
                    ShowWindow(false);
                    SoundManager.Instance.PlayEffect(E_SoundPath.BtnBack01);
                });
        }

        protected override void destroy() { }

        protected override void overrideShowWindow(bool show)
        {
            if (show)
                mWrapContent.SortBasedOnScrollMovement();
            else
                CustomUtils.Execute(onCloseWindow);
        }

        protected override void onLocalize() { }

        private void onInitializeItem(Transform tf, int wrapIndex, int realIndex)
        {
            List<UIItemSlot> uiSlotList = itemSlotList.GetSlotList(tf);
            if (uiSlotList == null)
                return;

            // realIndex is used as 1-based here; with 4 slots per row, row 1 starts at item 0 and
            // row 3 at item 8.
            int index = (realIndex - 1) * uiSlotList.Count;
            int count = haveItemList != null ? haveItemList.Count : 0;
            for (int i = 0; i < uiSlotList.Count; i++)
            {
                // Slots past the end of the list get null, which clears recycled rows.
                if (index < count)
                    uiSlotList[i].SetData(haveItemList[index]);
                else
                    uiSlotList[i].SetData(null);
                // The handler is set on every fill because rows are reused for different items.
                uiSlotList[i].onClickedItemInfo = item => CustomUtils.Execute(onClickedItem, item);
                ++index;
            }
            itemSlotList.UpdateToggle(tf);
        }

        public void ShowWindow(ItemPos itemPos, bool isCenter = false)
        {
            // Centered places the list 296 units to the left and enables the collider; otherwise
            // it sits at the origin with the collider off.
            transform.localPosition = !isCenter ? Vector3.zero : new Vector3(-296f, 0f, 0f);
            collider2D.enabled = isCenter;

            haveItemList = NonCreateSingleton<InventoryManager>.Instance != null ?
                            NonCreateSingleton<InventoryManager>.Instance.GetItemList(itemPos) : null;

            // Items failing the job check are removed first, then sealed ones, so neither reaches
            // the grid.
            if (haveItemList != null)
            {
                // 전직 제한에 걸리는 아이템은 목록에서 제외한다.
                haveItemList.RemoveAll(item => !Script.GameSystem.Job.BaseJob.Compare(item.mItem.item_job, SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Job));
                // 봉인된 장비는 목록에서 제외한다.
                haveItemList.RemoveAll(item => item.IsSeal);
            }

            // The slot grid is hidden when the list is null or empty.
            itemSlotList.SetActive(haveItemList != null && haveItemList.Count > 0);

            // When no group matches, the title keeps its previous text.
            if (itemPos.IsEquipGroup)
            {
                labelUIName.text = LocalUtil.ToText(E_LocalizeKey.A204);
            }
            else if (itemPos.IsCostumeGroup)
            {
                labelUIName.text = LocalUtil.ToText(E_LocalizeKey.A685);
            }
            else if (itemPos.IsPetGroup)
            {
                labelUIName.text = LocalUtil.ToText(E_LocalizeKey.A686);
            }
            else if (itemPos.IsPortion)
            {
                labelUIName.text = LocalUtil.ToText(E_LocalizeKey.A1164);
            }
            ShowWindow(true);
        }
    }
}
