using System;
using System.Collections.Generic;
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Base;

namespace Script.UI.GoldShop
{
    /// <summary>
    /// Base of the gold shop's work windows (upgrade, decompose, soul, costume, pet). A window
    /// owns one shop tab and switches between its modes; the material window lists the items of
    /// the current mode and hands the picks back through SetMainData, SetDataList and SetSubData.
    /// A request sent by a window blocks the screen until its answer has been shown.
    /// </summary>
    public abstract class GoldShopWindow : WindowObject
    {
        /// <summary>
        /// Set between sending a request and showing its answer.
        /// </summary>
        private bool isSendProtocol;

        /// <summary>
        /// The shop tab this window serves.
        /// </summary>
        public abstract E_GoldShopType ShopType { get; }

        /// <summary>
        /// The current mode of the window.
        /// </summary>
        protected E_DetailType _type { get; private set; }

        /// <summary>
        /// Runs each time the window opens, before the mode is applied; windows switch their first
        /// mode toggle on here.
        /// </summary>
        protected Action _onShowInit { get; set; }

        /// <summary>
        /// The main item the window works on.
        /// </summary>
        protected Func<DCharItem> _getMainItem { get; set; }

        /// <summary>
        /// The item a request created (a grade-up or an evolution makes a new one); null until the
        /// answer adds it to the inventory.
        /// </summary>
        protected DCharItem _resultItem { get; private set; }

        #region events set by the shop screen
        /// <summary>
        /// The material lists are to show the given mode; true also drops what was picked.
        /// </summary>
        public Action<E_DetailType, bool> onUpdateWindow { get; set; }

        public Action<DCharItem> onClickedItemSlot { get; set; }

        /// <summary>
        /// True stops further picks in the sub list: the picked materials already do the job.
        /// </summary>
        public Action<bool> onSubItemLock { get; set; }

        /// <summary>
        /// The inventory changed after a request; the lists are reloaded.
        /// </summary>
        public Action onUpdateItemList { get; set; }

        /// <summary>
        /// Picks the item of this id in the sub and assist lists.
        /// </summary>
        public Action<int> onUpdateSelect { get; set; }

        public Action<bool> onShowBlockWindow { get; set; }

        public Action<E_ServerReceiveType, DCharItem> onShowResultWindow { get; set; }
        #endregion

        #region window parts
        public abstract void Reset(bool isIncludeMain);

        public abstract void UpdateWindow();

        public abstract void SetMainData(DCharItem itemInfo);

        public abstract void SetDataList(E_MaterialListType listType, List<DCharItem> itemInfoList);

        public abstract void SetSubData(E_MaterialListType listType, DCharItem itemInfo, int size);

        /// <summary>
        /// The server answered a shop request.
        /// </summary>
        public abstract void ReceiveProtocol(E_ServerReceiveType receiveType);
        #endregion

        /// <summary>
        /// Items added while a request of this window is pending are what the request made.
        /// </summary>
        public void OnAddItem(DCharItem itemInfo)
        {
            if (!isSendProtocol || itemInfo == null)
            {
                return;
            }

            _resultItem = itemInfo;
        }

        /// <summary>
        /// Opening starts clean in the window's current mode (its first mode the first time);
        /// closing forgets a pending request.
        /// </summary>
        protected void _Init(bool show)
        {
            isSendProtocol = false;
            _resultItem = null;

            if (!show)
            {
                return;
            }

            if (_type == E_DetailType.None)
            {
                _type = ShopType.ToMainDetailType();
            }

            Reset(true);

            E_DetailType before = _type;
            CustomUtils.Execute(_onShowInit);

            // The toggle was on already, so no mode change ran: the lists are set here, through
            // None so that they are cleared even when they show this mode.
            if (_type == before)
            {
                CustomUtils.Execute(onUpdateWindow, E_DetailType.None, true);
                CustomUtils.Execute(onUpdateWindow, _type, true);
            }

            UpdateWindow();
        }

        /// <summary>
        /// A mode toggle changed; only the toggle being switched on counts. The picks of the old
        /// mode are dropped.
        /// </summary>
        protected void _changeMode(E_DetailType type)
        {
            if (UIToggle.current != null && !UIToggle.current.value)
            {
                return;
            }

            _type = type;

            Reset(true);
            CustomUtils.Execute(onUpdateWindow, type, true);
            UpdateWindow();
        }

        /// <summary>
        /// A selector slot was tapped: its item is shown.
        /// </summary>
        protected void _onClickedSelector(DCharItem itemInfo)
        {
            if (itemInfo == null)
            {
                return;
            }

            CustomUtils.Execute(onClickedItemSlot, itemInfo);
        }

        /// <summary>
        /// Called just before a request goes out.
        /// </summary>
        protected void _sendProtocol()
        {
            isSendProtocol = true;
            _resultItem = null;
            CustomUtils.Execute(onShowBlockWindow, true);
        }

        /// <summary>
        /// The answer's show is over: the screen is freed, the lists reload from the inventory and
        /// the result is shown with the item the request made, or the main item as it is now.
        /// </summary>
        protected void _showResultWindow(E_ServerReceiveType receiveType, DCharItem itemInfo = null)
        {
            isSendProtocol = false;
            CustomUtils.Execute(onShowBlockWindow, false);

            DCharItem result = itemInfo ?? _resultItem ?? getCurrentMainItem();

            CustomUtils.Execute(onUpdateItemList);
            CustomUtils.Execute(onShowResultWindow, receiveType, result);

            _resultItem = null;
        }

        private DCharItem getCurrentMainItem()
        {
            DCharItem mainItem = _getMainItem != null ? _getMainItem() : null;
            if (mainItem == null || NonCreateSingleton<InventoryManager>.Instance == null)
            {
                return mainItem;
            }

            DCharItem current = NonCreateSingleton<InventoryManager>.Instance.GetItem(mainItem.item_pos, mainItem.item_no);
            return current ?? mainItem;
        }
    }
}
