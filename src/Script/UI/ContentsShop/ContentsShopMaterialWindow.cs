/*
 * Shows a scrolling list of item slots. Their checked state lives in CheckedItemDic, keyed by
 * item_no, rather than in the reused slots. Slot callbacks, UpdateToggle and the add and remove
 * helpers change the dictionary, and UpdateContentToggle copies it back onto every slot. For tab
 * transitions, InitRenderTexture renders the UI camera once into a texture shown by the dummy box,
 * which then animates alongside the live material box. The shared start flag makes the first
 * PlayOutAni or PlayInAni call do nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Script.UI.Base;
using Script.UI.Common;
using Script.Data.Enum;
using Script.GameSystem;
using Script.GameSystem.Manager;
using Script.Data.Manager;

namespace Script.UI.ContentsShop
{
    public class ContentsShopMaterialWindow : WindowObject
    {
        #region NGUIElement
        UILabel labelUIName;

        MaterialBoxAni materialBoxAni;
        DummyBoxAni dummyBoxAni;
        Animation contentAni;

        UIWrapContentTwoHelper<UIItemSlot, DCharItem> wrapContent;
        #endregion NGUIElement

        Dictionary<long, DCharItem> CheckedItemDic = new Dictionary<long, DCharItem>();
        /// <summary>
        /// Cleared by whichever of PlayOutAni or PlayInAni runs first; that first call plays no
        /// animation.
        /// </summary>
        bool start = true;

        Camera uiCamera;
        RenderTexture renderTexture;
        /// <summary>
        /// Guards the one-time creation of renderTexture in InitRenderTexture.
        /// </summary>
        bool isfirst = true;

        protected override void init()
        {
            labelUIName = GetUIContainer.Get<UILabel>("LabelUIName");

            materialBoxAni = GetUIContainer.Get<MaterialBoxAni>("MaterialBoxAni");
            dummyBoxAni = GetUIContainer.Get<DummyBoxAni>("DummyBoxAni");
            contentAni = GetUIContainer.Get<Animation>("ContentAni");

            wrapContent = new UIWrapContentTwoHelper<UIItemSlot, DCharItem>
                (GetUIContainer.Get<UIWrapContentAdvancedTwo>("Wrapcontent"));
            foreach (UIItemSlot itemSlot in wrapContent.GetListT())
            {
                itemSlot.SetSelectMode(true);
                itemSlot.onSetToggleData += IsSelected;
            }

            // Camera that draws this window's layer, reused later to capture snapshots.
            uiCamera = NGUITools.FindCameraForLayer(myGameObject.layer);
        }

        protected override void destroy()
        {
            // Releases the render texture created by InitRenderTexture.
            Destroy(renderTexture);
        }

        protected override void overrideShowWindow(bool show)
        {
        }

        protected override void onLocalize()
        {
        }

        public void onChangeUIName(E_LocalizeKey key)
        {
            labelUIName.text = LocalUtil.ToText(key);
        }

        #region 외부사용
        /// <summary>
        /// Clears the selection unless initCheckList is false, so a refreshed list can keep earlier
        /// choices.
        /// </summary>
        public void SetDataList(List<DCharItem> list, bool useGroup, bool initCheckList = true)
        {
            if(initCheckList)
                InitCheckedItemDic();

            UseGroup(useGroup);
            wrapContent.SetData(list,true,false);
        }

        public List<DCharItem> GetCheckedItemList()
        {
            // Returns a copy, so changing the returned list does not change the selection; order
            // follows dictionary enumeration.
            return new List<DCharItem>(CheckedItemDic.Values);
        }

        public void SetSelectLock(bool isLock)
        {
            foreach (UIItemSlot itemSlot in wrapContent.GetListT())
            {
                itemSlot.SelectLockMode(isLock);
            }
        }

        private void UseGroup(bool use)
        {
            foreach (UIItemSlot itemSlot in wrapContent.GetListT())
            {
                itemSlot.UseGroup(use);
            }
        }

        public void InitCheckedItemDic()
        {
            CheckedItemDic.Clear();
            UpdateContentToggle();
        }

        public void UpdateContentToggle()
        {
            foreach (UIItemSlot itemSlot in wrapContent.GetListT())
            {
                // Empty slots look up key 0, so they show as checked only if an item with item_no
                // 0 is selected.
                long key = itemSlot.ItemInfo == null ? 0 : itemSlot.ItemInfo.item_no;
                itemSlot.UpdateToggle(CheckedItemDic.ContainsKey(key));
            }
        }

        /// <summary>
        /// Updates the dictionary first, then refreshes every slot showing the same item_no; the
        /// toggle itself is set one frame later by the coroutine.
        /// </summary>
        public void UpdateToggle(DCharItem charItem, bool isSelect)
        {
            if (charItem == null) return;

            onCheckAddItem(charItem,isSelect);

            foreach (UIItemSlot itemSlot in wrapContent.GetListT())
            {
                if (itemSlot.ItemInfo != null && itemSlot.ItemInfo.item_no == charItem.item_no)
                {
                    tempDCharItem = charItem;
                    itemSlot.SetData(charItem);
                    StartCoroutine(UpdateToggle(itemSlot,isSelect));
                }
            }
        }

        /// <summary>
        /// Returns whether the item is selected. When it is, it also removes the item and refreshes
        /// all toggles, so a second query for the same item returns false.
        /// </summary>
        private bool IsSelected(DCharItem charItem)
        {
            long key = charItem == null ? 0 : charItem.item_no;
            bool isSelected = CheckedItemDic.ContainsKey(key);

            if (isSelected)
                onClickRemoveItem(charItem);

            return isSelected;
        }

        DCharItem tempDCharItem;

        /// <summary>
        /// only Use UpdateToggle Function
        /// </summary>
        private IEnumerator UpdateToggle(UIItemSlot itemSlot, bool isSelect)
        {
            // Waits one frame, then sets the toggle only if the slot still holds the same item
            // object, so a slot given other data in between is left alone.
            yield return null;
            
            if (itemSlot.ItemInfo == tempDCharItem)
                itemSlot.UpdateToggle(isSelect);

            tempDCharItem = null;
        }

        public void SetOnClickEvent(UIItemSlot.ItemClickEvent onClickEvent)
        {
            foreach (UIItemSlot itemSlot in wrapContent.GetListT())
            {
                itemSlot.onClickedItemInfo = onClickEvent;
            }
        }

        public void SetCheckEvent(UIItemSlot.ItemCheckEvent onItemChecked)
        {
            foreach (UIItemSlot itemSlot in wrapContent.GetListT())
            {
                // Plain assignment drops earlier handlers. onCheckAddItem runs first, so the
                // dictionary is already updated when the caller's handler runs.
                itemSlot.onItemChecked = onCheckAddItem;
                itemSlot.onItemChecked += onItemChecked;
            }
        }

        public void PlayOutAni()
        {
            if (start)
            {
                start = false;
                return;
            }

            // Captures the current UI into the render texture before both boxes start animating.
            InitRenderTexture();
            materialBoxAni.PlayOutAni();
            dummyBoxAni.PlayOutAni();
        }

        public void PlayInAni()
        {
            if (start)
            {
                start = false;
                return;
            }

            InitRenderTexture();
            materialBoxAni.PlayInAni();
            dummyBoxAni.PlayInAni();
        }

        #endregion 외부사용

        #region private
        /// <summary>
        /// Removes the item if present and refreshes all slot toggles; a null item is ignored.
        /// </summary>
        public void onClickRemoveItem(DCharItem charItem)
        {
            if (charItem == null) return;

            if (CheckedItemDic.ContainsKey(charItem.item_no))
                CheckedItemDic.Remove(charItem.item_no);

            UpdateContentToggle();
        }

        void onCheckAddItem(DCharItem charItem, bool isCheck)
        {
            // Adding an existing key or removing a missing one does nothing, so repeated events
            // keep one entry per item_no.
            if (isCheck && !CheckedItemDic.ContainsKey(charItem.item_no))
            {
                CheckedItemDic.Add(charItem.item_no, charItem);
            }
            else if (!isCheck && CheckedItemDic.ContainsKey(charItem.item_no))
            {
                CheckedItemDic.Remove(charItem.item_no);
            }
        }

        void InitRenderTexture()
        {
            // The texture is created once, sized to this window's first child widget, and bound to
            // the dummy box before InitRect computes its UV rect. Each call then renders the UI
            // camera into it once and detaches it so normal rendering resumes.
            if (isfirst)
            {
                isfirst = false;
                UIWidget baseWidget = transform.GetChild(0).GetComponent<UIWidget>();
                renderTexture = RenderTextureManager.NewRenderTexture(baseWidget.width, baseWidget.height);
                dummyBoxAni.texture.mainTexture = renderTexture;
                dummyBoxAni.InitRect();
            }

            uiCamera.targetTexture = renderTexture;
            uiCamera.Render();
            uiCamera.targetTexture = null;
        }
        #endregion private
    }
}
