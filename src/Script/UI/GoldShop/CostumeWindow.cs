/*
 * Runs the costume page of the gold shop, which combines a main costume with materials in two
 * modes: a normal mode with main and sub slots, and an advanced mode that adds an assist slot for
 * one of two fix scrolls. The mode toggles switch modes through _changeMode. The SetMainData and
 * SetDataList overrides put chosen items into the current mode's slots, and each ends in
 * UpdateWindow, which enables the compose buttons once every slot the mode needs is filled. A
 * compose click calls _sendProtocol and plays the slot animations; in normal mode it also sends
 * the combine request. ReceiveProtocol then lets the main slot finish its animation before the
 * result window opens.
 */
using System.Collections.Generic;
using Script.UI.Common;
using Script.Data.Enum;
using Script.GameSystem.Manager;
using UnityEngine;

namespace Script.UI.GoldShop
{
    public class CostumeWindow : GoldShopWindow
    {
        /// <summary>
        /// The fields from toggleNormal to btnCompose belong to the normal-mode panel. The fields
        /// ending in 2 and the paper-type and grade widgets belong to the advanced panel. All of
        /// them are fetched by name in init.
        /// </summary>
        private Common.UIToggleHelper toggleNormal;
        private Common.UIToggleHelper toggleSpecial;
        private Common.UIMainSelector mainSlot;
        private Common.UISubSelector subSlot;
        private UILabel labelDescription;
        private Common.UIButtonHelper btnCompose;
        private Common.UIMainSelector mainSlot2;
        private Common.UISubSelector subSlot2;
        private Common.UISubSelector assistSlot2;
        private UILabel labelPaperType1;
        private UILabel labelPaperType2;
        private GameObject goLabelPaperType1;
        private GameObject goLabelPaperType2;
        private Common.UIToggleHelper toggleGradeFix;
        private Common.UIToggleHelper toggleGradeChange;
        private UILabel labelGradeFix;
        private UILabel labelGradeChange;
        private Common.UIButtonHelper btnCompose2;

        /// <summary>
        /// Holds the grade option whose toggle was last switched on; only changeGradeOption writes
        /// it.
        /// </summary>
        private E_GradeOption gradeOption;

        private enum E_GradeOption
        {
            GradeFix,
            GradeChange
        }

        /// <summary>
        /// Text color for the paper-type label that matches the scroll in the assist slot; the
        /// other label is set to white.
        /// </summary>
        private Color selectColor = new Color32(36, 246, 20, 255);

        public CostumeWindow()
        {

        }

        public override E_GoldShopType ShopType
        {
            get
            {
                return E_GoldShopType.Costume;
            }
        }

        /// <summary>
        /// Fetches each widget by name from the UI container and then wires the events, so every
        /// other member relies on init having run first.
        /// </summary>
        protected override void init()
        {
            toggleNormal = GetUIContainer.Get<Common.UIToggleHelper>("toggleNormal");
            toggleSpecial = GetUIContainer.Get<Common.UIToggleHelper>("toggleSpecial");
            mainSlot = GetUIContainer.Get<Common.UIMainSelector>("mainSlot");
            subSlot = GetUIContainer.Get<Common.UISubSelector>("subSlot");
            labelDescription = GetUIContainer.Get<UILabel>("labelDescription");
            btnCompose = GetUIContainer.Get<Common.UIButtonHelper>("btnCompose");

            mainSlot2 = GetUIContainer.Get<Common.UIMainSelector>("mainSlot2");
            subSlot2 = GetUIContainer.Get<Common.UISubSelector>("subSlot2");
            assistSlot2 = GetUIContainer.Get<Common.UISubSelector>("assistSlot2");
            labelPaperType1 = GetUIContainer.Get<UILabel>("labelPaperType1");
            labelPaperType2 = GetUIContainer.Get<UILabel>("labelPaperType2");
            // Keeps the labels' GameObjects so UpdateWindow can show or hide both paper-type
            // labels directly.
            goLabelPaperType1 = labelPaperType1.gameObject;
            goLabelPaperType2 = labelPaperType2.gameObject;
            toggleGradeFix = GetUIContainer.Get<Common.UIToggleHelper>("toggleGradeFix");
            toggleGradeChange = GetUIContainer.Get<Common.UIToggleHelper>("toggleGradeChange");
            labelGradeFix = GetUIContainer.Get<UILabel>("labelGradeFix");
            labelGradeChange = GetUIContainer.Get<UILabel>("labelGradeChange");
            btnCompose2 = GetUIContainer.Get<Common.UIButtonHelper>("btnCompose2");

            // The mode toggles map to detail types: toggleNormal to Compose and toggleSpecial to
            // AdvancedCompose.
            EventDelegate.Add(toggleNormal.onChange, delegate {
                this._changeMode(E_DetailType.Compose);
            });

            EventDelegate.Add(toggleSpecial.onChange, delegate {
                this._changeMode(E_DetailType.AdvancedCompose);
            });

            EventDelegate.Add(toggleGradeFix.onChange, delegate {
                this.changeGradeOption(E_GradeOption.GradeFix);
            });
            EventDelegate.Add(toggleGradeChange.onChange, delegate {
                this.changeGradeOption(E_GradeOption.GradeChange);
            });

            // Both panels' compose buttons share one handler, which branches on the current _type.
            EventDelegate.Add(btnCompose.onClick, onClickedBtnCompose);
            EventDelegate.Add(btnCompose2.onClick, onClickedBtnCompose);

            _onShowInit = delegate
            {
                toggleNormal.instantTweenValue = true;
            };

            // The main item is whichever main slot holds one, with the normal-mode slot checked
            // first; it is null until a main item is chosen.
            _getMainItem = delegate
            {
                return mainSlot.mItemInfo ?? mainSlot2.mItemInfo;
            };
        }

        protected override void destroy()
        {

        }

        protected override void overrideShowWindow(bool show)
        {
            _Init(show);
        }

        /// <summary>
        /// Helper widgets receive a localization key, while plain labels receive translated text;
        /// both compose buttons use the same key.
        /// </summary>
        protected override void onLocalize()
        {
            toggleNormal.LocalKey = E_LocalizeKey.A276;
            toggleSpecial.LocalKey = E_LocalizeKey.A277;
            btnCompose.LocalKey = E_LocalizeKey.A275;
            btnCompose2.LocalKey = E_LocalizeKey.A275;
            labelDescription.text = LocalUtil.ToText(E_LocalizeKey.A503);

            labelPaperType1.text = LocalUtil.ToText(E_LocalizeKey.A504);
            labelPaperType2.text = LocalUtil.ToText(E_LocalizeKey.A505);
            toggleGradeFix.LocalKey = E_LocalizeKey.A506;
            toggleGradeChange.LocalKey = E_LocalizeKey.A507;
            labelGradeFix.text = LocalUtil.ToText(E_LocalizeKey.A508);
            labelGradeChange.text = LocalUtil.ToText(E_LocalizeKey.A509);
        }

        /// <summary>
        /// Plays the click sound first, then stops if no inventory manager exists. Only
        /// UpdateWindow enables this button, and only when the mode's slots are filled, so in
        /// normal mode the main item and subSlot.mItemInfo are non-null when the combine request is
        /// built.
        /// </summary>
        private void onClickedBtnCompose()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
            if (NonCreateSingleton<InventoryManager>.Instance == null)
            {
                return;
            }

            _sendProtocol();

            switch (_type)
            {
                case E_DetailType.Compose:
                    subSlot.PlayAni();
                    mainSlot.PlayAni();
                    SoundManager.Instance.PlayEffect(E_SoundPath.S9);
                    // Sends the item numbers of the main and sub costumes, with the three trailing
                    // arguments passed as zero.
                    NonCreateSingleton<InventoryManager>.Instance.SendItemCostumeCombine(_getMainItem().item_no, subSlot.mItemInfo.item_no, 0, 0, 0);
                    break;
                case E_DetailType.AdvancedCompose:
                    subSlot2.PlayAni();
                    assistSlot2.PlayAni();
                    mainSlot2.PlayAni();
                    SoundManager.Instance.PlayEffect(E_SoundPath.S9);
                    break;
            }
        }

        /// <summary>
        /// The main slot calls this once its result animation ends, so the result window opens only
        /// after the animation.
        /// </summary>
        private void onEndAnimation(E_ServerReceiveType receiveType)
        {
            _showResultWindow(receiveType);
        }

        /// <summary>
        /// NGUI raises onChange for the toggle switched off as well as the one switched on, and
        /// checking UIToggle.current.value keeps only the one turned on. For example, choosing
        /// GradeChange fires once for GradeFix going off, which is ignored, and once for
        /// GradeChange going on, which is stored.
        /// </summary>
        private void changeGradeOption(E_GradeOption gradeOption)
        {
            if (UIToggle.current.value)
            {
                this.gradeOption = gradeOption;
            }
        }

        /// <summary>
        /// With isIncludeMain false, as SetMainData calls it, both main slots keep their items
        /// while the sub and assist slots of both panels are cleared; true clears the main slots
        /// too. The grade-fix toggle also gets instantTweenValue set.
        /// </summary>
        public override void Reset(bool isIncludeMain)
        {
            if (isIncludeMain)
            {
                mainSlot.Reset();
                mainSlot2.Reset();
            }
            subSlot.Reset();
            subSlot2.Reset();
            assistSlot2.Reset();
            toggleGradeFix.instantTweenValue = true;
        }

        /// <summary>
        /// isLocked is true when every slot the current mode needs holds an item: main and sub in
        /// Compose, and main, sub and assist in AdvancedCompose. Any other _type leaves it false.
        /// The same flag enables both compose buttons and is passed to every selector, whatever the
        /// mode.
        /// </summary>
        public override void UpdateWindow()
        {
            bool isLocked = false;

            switch (_type)
            {
                case E_DetailType.Compose:
                    isLocked = (_getMainItem() != null && subSlot.mItemInfo != null);
                    break;
                case E_DetailType.AdvancedCompose:
                    isLocked = (_getMainItem() != null && subSlot2.mItemInfo != null && assistSlot2.mItemInfo != null);
                    break;
            }

            btnCompose.isEnabled = isLocked;
            btnCompose2.isEnabled = isLocked;
            mainSlot.SelectorShow(isLocked);
            mainSlot2.SelectorShow(isLocked);
            subSlot.SelectorShow(isLocked);
            subSlot2.SelectorShow(isLocked);
            assistSlot2.SelectorShow(isLocked);
            // The paper-type labels appear only while an assist item is set; the label whose
            // scroll ID matches that item gets selectColor. An assist item that matches neither
            // scroll leaves both labels white.
            if (assistSlot2.mItemInfo == null)
            {
                goLabelPaperType1.SetActive(false);
                goLabelPaperType2.SetActive(false);
            }
            else
            {
                goLabelPaperType1.SetActive(true);
                goLabelPaperType2.SetActive(true);

                int itemID = assistSlot2.mItemInfo.item_id;
                labelPaperType1.color = (itemID == BasisType.GetItemID(E_BasisItem.COSTUME_SHAPE_FIX_SCROLL)) ? selectColor : Color.white;
                labelPaperType2.color = (itemID == BasisType.GetItemID(E_BasisItem.COSTUME_OPTION_FIX_SCROLL)) ? selectColor : Color.white;
            }
        }

        /// <summary>
        /// Clears the sub and assist materials first, so choosing a new main item drops the
        /// materials picked for the old one. It then fills only the current mode's main slot and
        /// refreshes the buttons.
        /// </summary>
        public override void SetMainData(DCharItem itemInfo)
        {
            Reset(false);

            if (_type == E_DetailType.Compose)
            {
                mainSlot.SetData(itemInfo);
            }
            else if (_type == E_DetailType.AdvancedCompose)
            {
                mainSlot2.SetData(itemInfo);
            }

            UpdateWindow();
        }

        /// <summary>
        /// Only the first item of the list is used, and an empty list passes null to the slot,
        /// which clears it. List types the current mode lacks, such as Assist in Compose or Main in
        /// either mode, are ignored, but UpdateWindow still runs.
        /// </summary>
        public override void SetDataList(E_MaterialListType listType, List<DCharItem> itemInfoList)
        {
            DCharItem info = (itemInfoList.Count > 0) ? itemInfoList[0] : null;

            if (_type == E_DetailType.Compose)
            {
                switch (listType)
                {
                    case E_MaterialListType.Sub:
                        subSlot.SetData(info);
                        break;
                }
            }
            else if (_type == E_DetailType.AdvancedCompose)
            {
                switch (listType)
                {
                    case E_MaterialListType.Sub:
                        subSlot2.SetData(info);
                        break;
                    case E_MaterialListType.Assist:
                        assistSlot2.SetData(info, 1);
                        break;
                }
            }

            UpdateWindow();
        }

        public override void SetSubData(E_MaterialListType listType, DCharItem itemInfo, int size)
        {

        }

        /// <summary>
        /// Does nothing while the window is hidden. The current mode's main slot gets a new
        /// onEndAnimation closure that captures this receiveType before OnServerReceive is called,
        /// so the result window later reflects this response. Other _type values do nothing.
        /// </summary>
        public override void ReceiveProtocol(E_ServerReceiveType receiveType)
        {
            if (!IsShow)
            {
                return;
            }

            if (_type == E_DetailType.Compose)
            {
                mainSlot.onEndAnimation = delegate
                {
                    onEndAnimation(receiveType);
                };
                mainSlot.OnServerReceive();
                
            }
            else if (_type == E_DetailType.AdvancedCompose)
            {
                mainSlot2.onEndAnimation = delegate
                {
                    onEndAnimation(receiveType);
                };
                mainSlot2.OnServerReceive();
            }
        }
    }
}
