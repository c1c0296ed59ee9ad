/*
 * Merges two costumes into a new one. Costumes checked in the shared material list gather in
 * pickList: the first checked is the main costume and the second is the sub. The compose button
 * sends both item numbers plus the item number of each chosen fix scroll. The manager calls
 * SetMainItem to start over and UpdateNewItem after the inventory changes, and both rebuild the
 * list and redraw. A send sets isSending and raises the block window until ReceiveProtocol gets a
 * CostumeCompose or None answer.
 */
using System.Collections.Generic;

using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.ContentsResult;
using Script.UI.ContentsShop;
using Script.UI.ContentsShop.Data;

namespace Script.UI.CostumeCompose
{
    /// <summary>
    /// Costume panel of the workshop: two costumes picked in the material list are made into a
    /// new one. Scrolls held can keep the look, the option or the grade of the first costume.
    /// </summary>
    public class CostumeComposeShopWindow : WindowObject, IContentsShopWindow
    {
        /// <summary>
        /// Filled from ContentsShopUIManager the first time MaterialWindow is read, then cached;
        /// the enchant panel reads the same window from that manager.
        /// </summary>
        private ContentsShopMaterialWindow materialWindow;

        private UIItem mainItem;
        private UIItem subItem;
        private UILabel labelDescription;
        private UIToggleHelper toggleShape;
        private UIToggleHelper toggleOption;
        private UIToggleHelper toggleGrade;
        private UIButtonHelper btnCompose;

        /// <summary>
        /// The costumes picked, in the order they were picked: the first is the main one.
        /// </summary>
        private readonly List<DCharItem> pickList = new List<DCharItem>();
        /// <summary>
        /// True from a compose send until ReceiveProtocol takes its answer; it stops a second send
        /// and makes ReceiveProtocol ignore answers this panel did not ask for.
        /// </summary>
        private bool isSending;

        public ContentsShopMaterialWindow MaterialWindow
        {
            get
            {
                if (materialWindow == null)
                {
                    materialWindow = UIManagerSingleton<ContentsShopUIManager>.Instance.MaterialWindow;
                }

                return materialWindow;
            }
        }

        protected override void init()
        {
            mainItem = GetUIContainer.Get<UIItem>("MainItem");
            subItem = GetUIContainer.Get<UIItem>("SubItem");
            labelDescription = GetUIContainer.Get<UILabel>("LabelDescription");
            toggleShape = GetUIContainer.Get<UIToggleHelper>("ToggleShape");
            toggleOption = GetUIContainer.Get<UIToggleHelper>("ToggleOption");
            toggleGrade = GetUIContainer.Get<UIToggleHelper>("ToggleGrade");
            btnCompose = GetUIContainer.Get<UIButtonHelper>("BtnCompose");

            EventDelegate.Add(btnCompose.onClick, onClickCompose);

            InitMaterilWindowEvent();

            // Removed again in destroy, which first checks that the InventoryManager still exists
            // when the panel is torn down.
            NonCreateSingleton<InventoryManager>.Instance.onContentsShopServerReceive += ReceiveProtocol;
        }

        protected override void destroy()
        {
            if (NonCreateSingleton<InventoryManager>.Instance != null)
            {
                NonCreateSingleton<InventoryManager>.Instance.onContentsShopServerReceive -= ReceiveProtocol;
            }
        }

        protected override void overrideShowWindow(bool show)
        {
        }

        protected override void onLocalize()
        {
            btnCompose.LocalKey = E_LocalizeKey.A275;
            setToggleText(toggleShape, E_LocalizeKey.A504);
            setToggleText(toggleOption, E_LocalizeKey.A505);
            setToggleText(toggleGrade, E_LocalizeKey.A506);
            // Redrawing here lets the description label follow the new language as well.
            updateWindow();
        }

        #region called by the manager
        /// <summary>
        /// Points the material list's check and click callbacks at this panel's handlers.
        /// </summary>
        public void InitMaterilWindowEvent()
        {
            MaterialWindow.SetCheckEvent(onCheckMaterialItem);
            MaterialWindow.SetOnClickEvent(onClickMaterialItem);
        }

        /// <summary>
        /// Starts over; a costume given is picked first.
        /// </summary>
        public void SetMainItem(DCharItem charItem)
        {
            // Only a costume with IsCostumeCompose becomes the first pick; null or any other item
            // leaves pickList empty.
            pickList.Clear();
            if (charItem != null && charItem.IsCostumeCompose)
            {
                pickList.Add(charItem);
            }

            // Turns off any scroll choice left from before, then rebuilds the list with its checks
            // reset and checks the new pick again.
            resetToggles();
            updateList(true);
            updateWindow();
        }

        public void UpdateNewItem()
        {
            InventoryManager inventory = NonCreateSingleton<InventoryManager>.Instance;
            // Walks backward so RemoveAt does not shift entries still to be visited. Each pick is
            // looked up again by position and number, so a used-up costume drops out and a
            // remaining one gets fresh data. For example, picks [A, B] with A gone become [B], and
            // B is now the main costume.
            for (int i = pickList.Count - 1; i >= 0; i--)
            {
                DCharItem current = inventory.GetItem(pickList[i].item_pos, pickList[i].item_no);
                if (current == null)
                {
                    pickList.RemoveAt(i);
                }
                else
                {
                    pickList[i] = current;
                }
            }

            updateList(false);
            updateWindow();
        }
        #endregion

        public void ReceiveProtocol(E_ServerReceiveType receiveType)
        {
            // Answers are ignored while the panel is hidden or when it sent nothing.
            if (!IsShow || !isSending)
            {
                return;
            }

            // Answers for other panels arrive through the same event, so only CostumeCompose and
            // None end the wait here.
            if (receiveType != E_ServerReceiveType.CostumeCompose && receiveType != E_ServerReceiveType.None)
            {
                return;
            }

            isSending = false;
            ContentsResultUIManager.ShowBlockWindow(false);
            // A None answer lifts the block but shows no result window.
            if (receiveType == E_ServerReceiveType.None)
            {
                return;
            }

            // The two costumes are used up; the new one is what the answer added.
            DCharItem result = CostumeComposeShopUIManager.IsCreated ? CostumeComposeShopUIManager.Instance.AddItem : null;
            ContentsResultUIManager.ShowResultWindow(receiveType, result);

            // Clears the picks and toggles and rebuilds the list, since both materials are gone.
            SetMainItem(null);
        }

        private void updateList(bool initCheckList)
        {
            // Lists only composable costumes and sorts them by item_id, so the order stays the
            // same across refreshes.
            List<DCharItem> list = NonCreateSingleton<InventoryManager>.Instance.CostumeItemList.FindAll(a => a.IsCostumeCompose);
            list.Sort((a, b) => a.item_id.CompareTo(b.item_id));

            MaterialWindow.SetDataList(list, false, initCheckList);
            MaterialWindow.onChangeUIName(E_LocalizeKey.A170);

            // The list was just rebuilt, so each pick is checked again there.
            for (int i = 0; i < pickList.Count; i++)
            {
                MaterialWindow.UpdateToggle(pickList[i], true);
            }
        }

        private void onCheckMaterialItem(DCharItem charItem, bool isCheck)
        {
            // Picks are matched by item_no, so a repeated check adds nothing and unchecking
            // removes the right entry.
            int index = pickList.FindIndex(a => a.item_no == charItem.item_no);
            if (isCheck && index < 0)
            {
                pickList.Add(charItem);
            }
            else if (!isCheck && index >= 0)
            {
                pickList.RemoveAt(index);
            }

            // Two costumes at most.
            MaterialWindow.SetSelectLock(pickList.Count >= 2);
            updateWindow();
        }

        private void onClickMaterialItem(DCharItem charItem)
        {
            LocalUtil.ShowNotice(E_LocalizeKey.A476);
        }

        private void onClickCompose()
        {
            _playEffect(E_SoundPath.BtnSelect01);
            // The sound plays even when the tap does nothing: fewer than two picks, or an answer
            // still pending.
            if (pickList.Count < 2 || isSending)
            {
                return;
            }

            // Each value is 0 when its toggle is off or no such scroll is held in the inventory.
            long shape = getScrollNo(toggleShape, E_BasisItem.COSTUME_SHAPE_FIX_SCROLL);
            long option = getScrollNo(toggleOption, E_BasisItem.COSTUME_OPTION_FIX_SCROLL);
            long grade = getScrollNo(toggleGrade, E_BasisItem.COSTUME_GRADE_FIX_SCROLL);

            // The result UI is created on demand so the block window can be shown.
            if (!ContentsResultUIManager.IsCreated)
            {
                UIManagerSingleton<ContentsResultUIManager>.CreateUI();
            }
            ContentsResultUIManager.ShowBlockWindow(true);
            isSending = true;
            SoundManager.Instance.PlayEffect(E_SoundPath.S9);

            // The order matters: the main costume goes first and the sub second.
            NonCreateSingleton<InventoryManager>.Instance.SendItemCostumeCombine(pickList[0].item_no, pickList[1].item_no, shape, option, grade);
        }

        private void updateWindow()
        {
            DCharItem main = pickList.Count > 0 ? pickList[0] : null;
            DCharItem sub = pickList.Count > 1 ? pickList[1] : null;

            if (mainItem != null)
            {
                mainItem.SetActive(main != null);
                if (main != null)
                {
                    mainItem.SetData(main);
                }
            }
            if (subItem != null)
            {
                subItem.SetActive(sub != null);
                if (sub != null)
                {
                    subItem.SetData(sub);
                }
            }

            // The description text depends on whether a main costume is picked yet.
            UICustomUtils.SetText(labelDescription, LocalUtil.ToText(main == null ? E_LocalizeKey.A467 : E_LocalizeKey.A468));

            // A scroll can be chosen only while one is held.
            setToggleEnable(toggleShape, E_BasisItem.COSTUME_SHAPE_FIX_SCROLL);
            setToggleEnable(toggleOption, E_BasisItem.COSTUME_OPTION_FIX_SCROLL);
            setToggleEnable(toggleGrade, E_BasisItem.COSTUME_GRADE_FIX_SCROLL);

            // Composing needs both a main and a sub costume.
            btnCompose.isEnabled = main != null && sub != null;
        }

        private void resetToggles()
        {
            if (toggleShape != null) toggleShape.value = false;
            if (toggleOption != null) toggleOption.value = false;
            if (toggleGrade != null) toggleGrade.value = false;
        }

        private static DCharItem getScroll(E_BasisItem scroll)
        {
            // Looks a fix scroll up in the inventory by its basis item ID; null means none is
            // held.
            return NonCreateSingleton<InventoryManager>.Instance.GetItem(ItemPos.INVEN, BasisType.GetItemID(scroll));
        }

        private static long getScrollNo(UIToggleHelper toggle, E_BasisItem scroll)
        {
            if (toggle == null || !toggle.value)
            {
                return 0;
            }

            DCharItem item = getScroll(scroll);
            return item != null ? item.item_no : 0;
        }

        private static void setToggleEnable(UIToggleHelper toggle, E_BasisItem scroll)
        {
            if (toggle == null)
            {
                return;
            }

            bool hasScroll = getScroll(scroll) != null;
            // Turns off a toggle whose scroll is no longer held, for example after the last one
            // was used by a compose, so the next send does not name it.
            if (!hasScroll && toggle.value)
            {
                toggle.value = false;
            }
            toggle.IsEnabled = hasScroll;
        }

        private static void setToggleText(UIToggleHelper toggle, E_LocalizeKey key)
        {
            if (toggle != null)
            {
                toggle.LocalKey = key;
            }
        }
    }
}
