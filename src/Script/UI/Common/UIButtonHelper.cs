/*
 * Wraps an NGUI button with an optional background sprite, icon sprite and label behind properties
 * that skip missing parts. Callers can set text, images, enabled state and handlers without
 * checking what is assigned. Find fills these references from this object and its children. NGUI's
 * OnClick message also advances the tutorial one step when a tutorial manager exists and the
 * button is not under a MessageBox.
 */
using Script.Data.Enum;
using System.Collections.Generic;
using UnityEngine;

namespace Script.UI.Common
{
    /// <summary>
    /// 버튼에 대한 다양한 제어 기능을 구현한 컴포넌트입니다.
    /// 추가 핸들링이 필요한 부분이 있을때는 함수에 추가해서 작업하세요
    /// </summary>
    public class UIButtonHelper : FindComponent
    {
        [SerializeField]
        private UIButton button;
        [SerializeField]
        private UISprite sprite;
        [SerializeField]
        private UISprite icon;
        [SerializeField]
        private UILabel label;

        private GameObject go;
        private GameObject goIcon;

        public UILabel GetLabel
        {
            get { return label; }
        }

        /// <summary>
        /// Caches gameObject on first use and reuses it afterwards.
        /// </summary>
        public GameObject CachedGameObject
        {
            get
            {
                if (go == null)
                    go = gameObject;
                return go;
            }
        }

        /// <summary>
        /// Null when no icon is assigned; otherwise caches the icon's GameObject on first use.
        /// </summary>
        private GameObject mGoIcon
        {
            get
            {
                if(icon == null)
                {
                    return null;
                }

                if (goIcon == null)
                    goIcon = icon.gameObject;
                return goIcon;
            }
        }

        public List<EventDelegate> onClick
        {
            // Null when there is no UIButton, so code adding handlers has to expect that.
            get { return button != null ? button.onClick : null; }
        }

        public UIEventListener.BoolDelegate onPress
        {
            // UIEventListener.Get adds a listener component to the object if it has none, so
            // reading this can modify the object.
            get { return UIEventListener.Get(CachedGameObject).onPress; }
            set { UIEventListener.Get(CachedGameObject).onPress = value; }
        }

        public bool isEnabled
        {
            // Reports enabled when no UIButton is assigned.
            get { return button != null ? button.isEnabled : true; }
            set { if (button != null) { button.isEnabled = value; } }
        }

        public string ButtonImage
        {
            set { if (sprite != null) { sprite.spriteName = value; } }
        }

        public string IconImage
        {
            set
            {
                if(icon != null)
                {
                    icon.spriteName = value;
                }

                UICustomUtils.MakePixelPerfect(icon, true);
            }
        }

        public string ButtonText
        {
            set { UICustomUtils.SetText(label, value); }
        }

        public E_LocalizeKey LocalKey
        {
            set { UICustomUtils.SetText(label, value); }
        }

        public void SetActive(bool isEnable)
        {
            CustomUtils.SetActive(CachedGameObject, isEnable);
        }

        // 아이콘이 있는 버튼
        public void SetActiveIcon(bool isEnable)
        {
            CustomUtils.SetActive(mGoIcon, isEnable);
        }

        public int Width
        {
            get
            {
                // Width and Height report 0 when there is no background sprite.
                return sprite != null ? sprite.width : 0;
            }
        }

        public int Height
        {
            get
            {
                return sprite != null ? sprite.height : 0;
            }
        }

        /* 
         * Tutorial에서 작업 상 넣게 된 부분입니다.
         */
        private void OnClick()
        {
            nextTutorial();
        }

        private void nextTutorial()
        {
            if (UI.Base.UIManagerSingleton<UI.Tutorial.TutorialUIManager>.Instance == null)
            {
                return;
            }

            // GetHierarchy gives the object's path of names, so any ancestor whose name contains
            // "MessageBox" blocks the tutorial step.
            if (NGUITools.GetHierarchy(CachedGameObject).Contains("MessageBox"))
            {
                return;
            }

            UI.Base.UIManagerSingleton<UI.Tutorial.TutorialUIManager>.Instance.NextStepByButton();
        }


        public override void Find()
        {
            // Button and background sprite come from this object only, not from children.
            button = GetComponent<UIButton>();
            sprite = GetComponent<UISprite>();
            FindComponentUtil.FindField<UILabel>(this);

            // Includes inactive children. The first sprite whose name contains "Icon" wins, and if
            // none matches, icon keeps its earlier value.
            foreach(UISprite child in GetComponentsInChildren<UISprite>(true))
            {
                if(child.name.Contains("Icon"))
                {
                    icon = child;
                    break;
                }
            }
        }
    }
}
