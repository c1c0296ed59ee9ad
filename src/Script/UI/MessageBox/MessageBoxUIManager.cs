using System;
using Script.Data.Item;
using Script.UI.Base;
using UnityEngine;

namespace Script.UI.MessageBox
{
    /// <summary>
    /// Pop-up message box: an OK box, a Yes/No box or an input box. Each call opens its own box, so
    /// a box can open another from its buttons; a button runs the caller's callback and closes the
    /// box.
    /// </summary>
    public class MessageBoxUIManager : UIManagerBase<MessageBoxUIManager>
    {
        public delegate void MessageBoxInitDelegate(MessageBoxUIManager instance);

        private enum E_BoxType
        {
            OK,
            YesNo,
            Input,
        }

        private UILabel labelTitle;
        private UILabel labelDesc;
        private UILabel labelSubDesc;
        private GameObject goCost;
        private UILabel labelCostTitle;
        private UILabel labelCost;
        private UISprite spriteCost;
        private UIInput input;
        private UIButton btnOK;
        private UIButton btnYes;
        private UIButton btnNo;
        private UILabel labelOK;
        private UILabel labelYes;
        private UILabel labelNo;

        private string defaultOKText;
        private string defaultYesText;
        private string defaultNoText;

        private E_BoxType boxType;
        private EventDelegate.Callback onYes;
        private EventDelegate.Callback onNo;

        #region 창 Open
        public static void ShowOK(string message, EventDelegate.Callback onOK = null, string okText = null, MessageBoxInitDelegate initMessageBox = null)
        {
            CreateUI(instance =>
            {
                instance.setBox(E_BoxType.OK, message, onOK, null, okText, null);
                if (initMessageBox != null)
                    initMessageBox(instance);
            });
        }

        /// <summary>
        /// With closeWithBackKey the back key answers No; otherwise the box waits for a button.
        /// </summary>
        public static void ShowYesNo(string message, EventDelegate.Callback onYes, EventDelegate.Callback onNo = null, string yesText = null, string noText = null, MessageBoxInitDelegate initMessageBox = null, bool closeWithBackKey = false)
        {
            CreateUI(instance =>
            {
                instance.setBox(E_BoxType.YesNo, message, onYes, onNo, yesText, noText);
                if (closeWithBackKey)
                    instance.setBackKey(true);
                if (initMessageBox != null)
                    initMessageBox(instance);
            });
        }

        /// <summary>
        /// The caller reads the typed text from the input handed to initInput, together with the OK
        /// button. OK starts disabled while the input is empty; the caller's own handlers decide
        /// after that.
        /// </summary>
        public static void ShowInput(string message, EventDelegate.Callback onOK, EventDelegate.Callback onCancel = null, Action<UIInput, UIButton> initInput = null)
        {
            CreateUI(instance =>
            {
                instance.setBox(E_BoxType.Input, message, onOK, onCancel, null, null);
                if (initInput != null)
                    initInput(instance.input, instance.btnYes);
                instance.btnYes.isEnabled = string.IsNullOrEmpty(instance.input.value) == false;
            });
        }

        /// <summary>
        /// An OK box after which the game starts again from its first scene.
        /// </summary>
        public static void ShowRestartGame(string message)
        {
            ShowOK(message, () => Application.LoadLevel(0));
        }
        #endregion

        #region 설정
        public void InitTitle(string title)
        {
            labelTitle.text = title;
            labelTitle.gameObject.SetActive(string.IsNullOrEmpty(title) == false);
        }

        /// <summary>
        /// Shows what the answer costs: the caption, the amount and the icon of the coin.
        /// </summary>
        public void InitCost(string costTitle, int cost, E_CoinType coinType)
        {
            goCost.SetActive(true);
            labelCostTitle.text = costTitle;
            labelCost.text = cost.ToString();
            spriteCost.spriteName = coinType.GetSpriteName();
        }

        public void SetSubDesc(string subDesc)
        {
            labelSubDesc.text = subDesc;
            labelSubDesc.gameObject.SetActive(string.IsNullOrEmpty(subDesc) == false);
        }
        #endregion

        protected override void init()
        {
            labelTitle = GetUIContainer.Get<UILabel>("LabelTitle");
            labelDesc = GetUIContainer.Get<UILabel>("LabelDesc");
            labelSubDesc = GetUIContainer.Get<UILabel>("LabelSubDesc");
            goCost = GetUIContainer.Get<Transform>("Cost").gameObject;
            labelCostTitle = GetUIContainer.Get<UILabel>("LabelCostTitle");
            labelCost = GetUIContainer.Get<UILabel>("LabelCost");
            spriteCost = GetUIContainer.Get<UISprite>("SpriteCost");
            input = GetUIContainer.Get<UIInput>("Input");
            btnOK = GetUIContainer.Get<UIButton>("BtnOK");
            btnYes = GetUIContainer.Get<UIButton>("BtnYes");
            btnNo = GetUIContainer.Get<UIButton>("BtnNo");
            labelOK = GetUIContainer.Get<UILabel>("LabelOK");
            labelYes = GetUIContainer.Get<UILabel>("LabelYes");
            labelNo = GetUIContainer.Get<UILabel>("LabelNo");

            // The view's own captions are the defaults a caller's text replaces.
            defaultOKText = labelOK.text;
            defaultYesText = labelYes.text;
            defaultNoText = labelNo.text;

            EventDelegate.Add(btnOK.onClick, onClickedYes);
            EventDelegate.Add(btnYes.onClick, onClickedYes);
            EventDelegate.Add(btnNo.onClick, onClickedNo);
        }

        protected override void destroy()
        {
        }

        /// <summary>
        /// The back key, when the box takes it, answers No.
        /// </summary>
        protected override void onBackKey()
        {
            onClickedNo();
        }

        private void setBox(E_BoxType type, string message, EventDelegate.Callback yes, EventDelegate.Callback no, string yesText, string noText)
        {
            boxType = type;
            onYes = yes;
            onNo = no;

            labelDesc.text = message;
            InitTitle(null);
            SetSubDesc(null);
            goCost.SetActive(false);

            input.gameObject.SetActive(type == E_BoxType.Input);
            btnOK.gameObject.SetActive(type == E_BoxType.OK);
            btnYes.gameObject.SetActive(type != E_BoxType.OK);
            btnNo.gameObject.SetActive(type != E_BoxType.OK);

            labelOK.text = string.IsNullOrEmpty(yesText) ? defaultOKText : yesText;
            labelYes.text = string.IsNullOrEmpty(yesText) ? defaultYesText : yesText;
            labelNo.text = string.IsNullOrEmpty(noText) ? defaultNoText : noText;
        }

        private void onClickedYes()
        {
            answer(onYes);
        }

        private void onClickedNo()
        {
            // An OK box has no No; its back key and No both mean OK.
            answer(boxType == E_BoxType.OK ? onYes : onNo);
        }

        /// <summary>
        /// Each box answers once: the callbacks are cleared before the chosen one runs.
        /// </summary>
        private void answer(EventDelegate.Callback callback)
        {
            onYes = null;
            onNo = null;
            DestroyUI();
            if (callback != null)
                callback();
        }
    }
}
