/*
 * Shows a fixed row of UIItemSelector slots that hold material items, fills them from a whole list
 * or from single item updates, and passes slot clicks on through onClickedItem. The item list
 * drives updateWindow, while each slot's own mSize drives IsDataCheck, GetSize and the packing of
 * slots after a removal. PlayAni tweens every slot to its local origin, waits DelayTime and then
 * shows EF_Finish; LateUpdate hides that effect once its Animation stops, and StopAni tweens the
 * slots back to InitVec. Slots must be in slotList, whether serialized or gathered by Find, before
 * Awake runs, because Awake wires click callbacks only to the slots present then.
 */
using Script.Data.Enum;
using Script.Data.Item;
using Script.UI.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Script.UI.GoldShop
{
    public class UIUpgrader : FindComponent
    {
        /// <summary>
        /// Slot order matters: updateWindow puts item i into slot i, SetData fills the first empty
        /// slot, and packing after a removal fills slots from the front.
        /// </summary>
        [SerializeField]
        private List<UIItemSelector> slotList = new List<UIItemSelector>();
        /// <summary>
        /// Effect shown after the forward tween; Awake takes its Animation so that LateUpdate can
        /// tell when it has finished.
        /// </summary>
        [SerializeField]
        private GameObject EF_Finish;

        /// <summary>
        /// Serves both as the length of each slot tween and as the wait before the finish effect;
        /// UpgradeWindow also adds it to the main slot's select time.
        /// </summary>
        public float DelayTime = 0.5f;

        public List<UIItemSelector> mSlotList
        {
            get
            {
                return this.slotList;
            }
        }

        /// <summary>
        /// Called through onClickedItemInfo with the DCharItem of whichever slot was clicked.
        /// </summary>
        public Action<DCharItem> onClickedItem { get; set; }

        private List<DCharItem> itemInfoList = new List<DCharItem>();
        public List<DCharItem> mItemInfoList
        {
            get
            {
                return this.itemInfoList;
            }
            set
            {
                // The values are snapshotted before the list is cleared, so a caller may pass this
                // same list or null; null empties every slot.
                List<DCharItem> source = value != null ? new List<DCharItem>(value) : null;
                this.itemInfoList.Clear();
                if (source != null)
                {
                    this.itemInfoList.AddRange(source);
                }

                // Every slot is rewritten from the new list, and slots past its end are emptied.
                this.updateWindow();
            }
        }
        /// <summary>
        /// Reads the slot sizes rather than itemInfoList, so items placed one at a time through
        /// SetData also count; it is true as soon as any slot holds a count above zero.
        /// </summary>
        public bool IsDataCheck
        {
            get
            {
                for (int i = 0; i < this.slotList.Count; i++)
                {
                    if (this.slotList[i].mSize > 0)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        void Awake()
        {
            for (int i = 0; i < this.slotList.Count; i++)
            {
                this.slotList[i].onClickedSelector = this.onClickedItemInfo;
            }

            // Legacy Animation shortcut on the effect object; when it is null, LateUpdate returns
            // at once and never hides the effect.
            this.ani = this.EF_Finish.animation;
            if (this.ani != null)
            {
                // Makes the default clip start whenever playFinishAni activates the effect.
                this.ani.playAutomatically = true;
            }
            CustomUtils.SetActive(this.EF_Finish, false);
        }

        private void onClickedItemInfo(DCharItem itemInfo)
        {
            CustomUtils.Execute(this.onClickedItem, itemInfo);
        }

        private Animation ani;
        private bool isAniPlay = false;
        /// <summary>
        /// Polls each frame and does nothing until playFinishAni has set isAniPlay; the first frame
        /// the clip is no longer playing, it hides the effect and clears the flag.
        /// </summary>
        void LateUpdate()
        {
            if (this.ani == null)
            {
                return;
            }

            if (!this.isAniPlay)
            {
                return;
            }

            if (this.ani.isPlaying)
            {
                return;
            }

            this.stopFinishAni();
        }

        /// <summary>
        /// Empties every slot, because updateWindow passes null to any slot past the now-empty
        /// list.
        /// </summary>
        public void Reset()
        {
            this.itemInfoList.Clear();
            this.updateWindow();
        }

        /// <summary>
        /// Example: with 3 slots and 2 items, slots 0 and 1 get items 0 and 1 and slot 2 gets null.
        /// </summary>
        private void updateWindow()
        {
            int count = this.itemInfoList != null ? this.itemInfoList.Count : 0;

            for (int i = 0; i < this.slotList.Count; i++)
            {
                this.slotList[i].SetData((i < count) ? this.itemInfoList[i] : null);
            }
        }

        /// <summary>
        /// Updates the count of a single item. A slot already holding the same item_no is updated
        /// in place; otherwise the first slot whose size is 0 takes the item and shows its
        /// selector. If every slot is in use, the new item is not placed.
        /// </summary>
        public void SetData(DCharItem itemInfo, int size)
        {
            if (itemInfo == null)
            {
                Constants.LogError("itemInfo is Null");
                return;
            }

            UIItemSelector slot = this.slotList.Find(a => a.mItemInfo != null && a.mItemInfo.item_no == itemInfo.item_no);

            if (slot == null)
            {
                for (int i = 0; i < this.slotList.Count; i++)
                {
                    if (this.slotList[i].mSize == 0)
                    {
                        this.slotList[i].SetData(itemInfo, size);
                        this.slotList[i].SelectorShow(true);
                        break;
                    }
                }
            }
            else
            {
                slot.SetData(itemInfo, size);
            }

            // A size of 0 counts as a removal, so the remaining non-empty slots are packed to the
            // front.
            if (size == 0)
            {
                List<UIItemSelector> list = this.slotList.FindAll(a => a.mSize > 0);

                if (list != null)
                {
                    int count = list.Count;

                    // Packing works in place, because each source slot sits at or after the index
                    // it is copied to. Example: sizes [2,0,5] give list [slot0, slot2], so slot0
                    // keeps its data, slot1 takes slot2's data and slot2 is reset.
                    for (int i = 0; i < this.slotList.Count; i++)
                    {
                        if (i < count)
                        {
                            this.slotList[i].SetData(list[i].mItemInfo, list[i].mSize);
                            this.slotList[i].SelectorShow(true);
                        }
                        else
                        {
                            this.slotList[i].Reset();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps the enum to an item_id, treats 0 as an invalid code, and returns the size of the
        /// first slot whose item_id matches. It matches on item_id rather than item_no and returns
        /// 0 when no slot matches.
        /// </summary>
        public int GetSize(E_BasisItem basisItem)
        {
            int itemCode = BasisType.GetItemID(basisItem);

            if (itemCode == 0)
            {
                Constants.LogError("ItemCode is Wrong : basisItem = ", basisItem);
                return 0;
            }

            UIItemSelector slot = this.slotList.Find(a => a.mItemInfo != null && a.mItemInfo.item_id == itemCode);

            if (slot == null)
            {
                return 0;
            }

            return slot.mSize;
        }

        public void PlayAni()
        {
            // Started by name, so the string must match the coroutine method's name exactly.
            StartCoroutine("playAni");
        }

        public void StopAni()
        {
            // Only tweens the slots back; the finish effect is hidden separately by LateUpdate.
            this.playReverse();
        }

        private void playFinishAni()
        {
            CustomUtils.SetActive(this.EF_Finish, true);
            this.isAniPlay = true;
        }

        private void stopFinishAni()
        {
            this.isAniPlay = false;
            CustomUtils.SetActive(this.EF_Finish, false);
        }

        /// <summary>
        /// Makes forward and reverse tweens alternate: a second PlayAni before StopAni does not
        /// restart the tween, and StopAni before any PlayAni does nothing.
        /// </summary>
        private bool isJoinAni = false;
        private void playForward()
        {
            if (this.isJoinAni)
            {
                return;
            }
            this.isJoinAni = true;

            for (int i = 0; i < this.slotList.Count; i++)
            {
                // Moves every slot to the parent's local origin over DelayTime seconds.
                TweenPosition a = TweenPosition.Begin(this.slotList[i].myGameObject, this.DelayTime, Vector3.zero);
                a.method = UITweener.Method.EaseInOut;
            }
        }

        private void playReverse()
        {
            if (!this.isJoinAni)
            {
                return;
            }
            this.isJoinAni = false;

            for (int i = 0; i < this.slotList.Count; i++)
            {
                TweenPosition a = TweenPosition.Begin(this.slotList[i].myGameObject, this.DelayTime
                                                                                    , this.slotList[i].InitVec);
                a.method = UITweener.Method.EaseInOut;
            }
        }

        /// <summary>
        /// The finish effect appears only after the slots have had DelayTime to reach the origin.
        /// </summary>
        private IEnumerator playAni()
        {
            this.playForward();
            yield return new WaitForSeconds(this.DelayTime);
            this.playFinishAni();
        }

        /// <summary>
        /// Rebuilds slotList from the direct children that carry a UIItemSelector, in hierarchy
        /// order, and runs each slot's own Find first.
        /// </summary>
        public override void Find()
        {
            this.slotList.Clear();

            foreach (var item in this.transform)
            {
                Transform t = item as Transform;
                UIItemSelector itemSlot = t.GetComponent<UIItemSelector>();
                if (itemSlot == null)
                {
                    continue;
                }

                itemSlot.Find();

                this.slotList.Add(itemSlot);
            }
        }
    }
}
