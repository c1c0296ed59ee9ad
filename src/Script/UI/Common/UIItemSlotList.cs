using System;
using System.Collections.Generic;
using UnityEngine;

namespace Script.UI.Common
{
    /// <summary>
    /// The item slots of a wrap content's rows: each row's UIItemSlot children, in order, and the
    /// items checked across all rows while the list is in select mode.
    /// </summary>
    public class UIItemSlotList : FindComponent
    {
        /// <summary>Slots in one row, used to count rows before any row was read.</summary>
        [SerializeField]
        private int slotCountPerRow = 1;

        private readonly Dictionary<Transform, List<UIItemSlot>> slotDic = new Dictionary<Transform, List<UIItemSlot>>();
        private bool isSelectMode;

        public List<DCharItem> SelectItemList { get; private set; } = new List<DCharItem>();

        public Action onSelectUpdate { get; set; }

        /// <summary>
        /// The slots of a row, read once; null when the row has none.
        /// </summary>
        public List<UIItemSlot> GetSlotList(Transform row)
        {
            List<UIItemSlot> slotList;
            if (slotDic.TryGetValue(row, out slotList))
                return slotList;

            slotList = new List<UIItemSlot>(row.GetComponentsInChildren<UIItemSlot>(true));
            if (slotList.Count == 0)
                return null;

            for (int i = 0; i < slotList.Count; i++)
            {
                slotList[i].onItemChecked = onItemChecked;
                slotList[i].onSetToggleData = isSelected;
                slotList[i].SetSelectMode(isSelectMode);
            }
            slotCountPerRow = slotList.Count;
            slotDic.Add(row, slotList);
            return slotList;
        }

        /// <summary>
        /// The number of rows the given number of items fills.
        /// </summary>
        public int SetIndex(int itemCount)
        {
            int perRow = Mathf.Max(1, slotCountPerRow);
            return (itemCount + perRow - 1) / perRow;
        }

        /// <summary>
        /// Checks the slots of a row whose items are selected, after the row got new items.
        /// </summary>
        public void UpdateToggle(Transform row)
        {
            List<UIItemSlot> slotList = GetSlotList(row);
            if (slotList == null)
                return;

            for (int i = 0; i < slotList.Count; i++)
            {
                if (isSelectMode)
                    slotList[i].SetSelectMode(slotList[i].ItemInfo != null);
                slotList[i].UpdateToggle(isSelected(slotList[i].ItemInfo));
            }
        }

        /// <summary>
        /// Turning select mode off drops the selection.
        /// </summary>
        public void SetSelectMode(bool isSelect)
        {
            isSelectMode = isSelect;
            if (isSelect == false && SelectItemList.Count > 0)
            {
                SelectItemList.Clear();
                if (onSelectUpdate != null)
                    onSelectUpdate();
            }

            foreach (List<UIItemSlot> slotList in slotDic.Values)
            {
                for (int i = 0; i < slotList.Count; i++)
                    slotList[i].SetSelectMode(isSelect);
            }
        }

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        private bool isSelected(DCharItem itemInfo)
        {
            return itemInfo != null && SelectItemList.Contains(itemInfo);
        }

        private void onItemChecked(DCharItem itemInfo, bool isCheck)
        {
            if (itemInfo == null)
                return;

            bool changed = isCheck ? addSelect(itemInfo) : SelectItemList.Remove(itemInfo);
            if (changed && onSelectUpdate != null)
                onSelectUpdate();
        }

        private bool addSelect(DCharItem itemInfo)
        {
            if (SelectItemList.Contains(itemInfo))
                return false;
            SelectItemList.Add(itemInfo);
            return true;
        }

        /// <summary>
        /// Forgets the rows read so far; they are read again on their next use.
        /// </summary>
        public override void Find()
        {
            slotDic.Clear();
        }
    }
}
