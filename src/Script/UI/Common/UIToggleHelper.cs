/*
 * Wraps an NGUI UIToggle with helpers for its labels, value, clickability and visibility, and on
 * click plays a sound and advances the tutorial. The GameObject, widget, transform and colliders
 * are looked up on first use and then cached. Find fills the toggle and label fields. Without a
 * toggle, value reads false and writes are ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using Script.Data.Enum;
using Script.UI.Base;

namespace Script.UI.Common
{
	public class UIToggleHelper : FindComponent
	{
        private GameObject go;
        private UIWidget widget;
        private Transform tf;
        /// <summary>
        /// Each cached property looks the component up only while its field is null, then reuses
        /// it.
        /// </summary>
        private GameObject myGameObject { get { if (go == null) go = gameObject; return go; } }
        private UIWidget myWidget { get { if (widget == null) widget = myGameObject.GetComponent<UIWidget>(); return widget; } }
        private Transform myTransform { get { if (tf == null) tf = transform; return tf; } }

		[SerializeField] private UIToggle			toggle;
		[SerializeField] private UILabel			label;
        [SerializeField] private UILabel            toggleLabel;        
        public E_SoundPath                          onClickSound = E_SoundPath.BtnTab01;

        private Collider col;
        private Collider cachedCol { get { if (col == null) col = collider; return col; } }

        private Collider2D c2d;
        private Collider2D cachedC2d { get { if (c2d == null) c2d = GetComponent<Collider2D>(); return c2d; } }

        /// <summary>
        /// Null when no toggle is assigned, so callers must check before adding delegates.
        /// </summary>
        public List<EventDelegate> onChange { get { return (toggle == null) ? null : toggle.onChange; } }

        public UIToggle GetToggle { get { return toggle; } }

        public string DefaultText { set { UICustomUtils.SetText(label, value); } }

        public string ToggleedText { set { UICustomUtils.SetText(toggleLabel, value); } }

        public E_LocalizeKey LocalKey { set { UICustomUtils.SetText(label, value); } }

        public bool value
        {
            get { return (toggle == null) ? false : toggle.value; }           
            set
            { 
                if (toggle != null)	toggle.value = value; 
            }
        }

        /// <summary>
        /// Sets the value with tweens forced to instant, restoring both instantTween flags
        /// afterwards. When turning on, this also covers the group's currently active toggle, which
        /// gets switched off. The getter is the same as value.
        /// </summary>
        public bool instantTweenValue
        {
            get { return (toggle == null) ? false : toggle.value; }
            set
            {
                if (toggle == null) return;
                bool allowInstant = false;
                UIToggle cachedActiveToggle = null;
                if (value)
                {
                    UIToggle.current = null;
                    cachedActiveToggle = UIToggle.GetActiveToggle(toggle.group);
                }
                bool cachedInstantTween = toggle.instantTween;
                toggle.instantTween = true;
                if (cachedActiveToggle != null)
                {
                    allowInstant = cachedActiveToggle.instantTween;
                    cachedActiveToggle.instantTween = true;
                }
                toggle.value = value;
                if (cachedActiveToggle != null) cachedActiveToggle.instantTween = allowInstant;
                toggle.instantTween = cachedInstantTween;
            }
        }

        /// <summary>
        /// Reads and writes go to the 3D collider if present, else the 2D collider, else this
        /// component's own enabled flag.
        /// </summary>
        public bool				IsEnabled
        {
            get
            {
                if (cachedCol != null) return cachedCol.enabled;
                if (cachedC2d != null) return cachedC2d.enabled;
                return enabled;
            }
            set
            {
                if (cachedCol != null) cachedCol.enabled = value;
                else if (cachedC2d != null) cachedC2d.enabled = value;
                else enabled = value;
            }
        }

        public void SetActive(bool _active){ CustomUtils.SetActive (myGameObject, _active);}

        public void SetVisible(bool _visible)
        {
            if (myWidget == null) return;
            // Hides by alpha only, leaving the object and its collider active.
            myWidget.alpha = _visible ? 1 : 0;
        }
        /// <summary>
        /// Zero scale hides the object without deactivating it.
        /// </summary>
        public void SetScaleActive(bool enable) { myTransform.localScale = enable ? Vector3.one : Vector3.zero; }

        /// <summary>
        /// Called by NGUI's event system when this object is clicked.
        /// </summary>
        void OnClick()
        {
            SoundManager.Instance.PlayEffect(onClickSound, 0f);
            nextTutorial();
        }

        /// <summary>
        /// Does nothing when no TutorialUIManager exists.
        /// </summary>
        void nextTutorial()
        {
            if (UIManagerSingleton<Tutorial.TutorialUIManager>.Instance == null)
                return;
            UIManagerSingleton<Tutorial.TutorialUIManager>.Instance.NextStepByButton();
        }

        public override void Find()
        {            
            toggle			= GetComponent<UIToggle>();            
            FindComponentUtil.FindField<UILabel>(this);
        }
	}
}
