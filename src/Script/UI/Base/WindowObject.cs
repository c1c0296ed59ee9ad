/*
 * Base for window components. __initialize caches the GameObject, the Transform and an optional
 * "Widget" child's UIWidget, then calls init and then onLocalize. ShowWindow sets the active state
 * and IsShow, then calls overrideShowWindow. __initialize must run before ShowWindow or
 * RefreshWindow, because both use myGameObject.
 */
using Script.UI.Base;
using UnityEngine;

namespace Script.UI.Base
{
    using Script.UI.UIContainer;

    public abstract class WindowObject : FindComponent
    {
        public UIContainer GetUIContainer => uiContainer;
        /// <summary>
        /// Lets Unity serialize this private field, and the initializer supplies a default
        /// instance.
        /// </summary>
        [SerializeField]
        private UIContainer uiContainer = new UIContainer();
        
        protected UIWidget uiWidget { get; private set; }
        protected GameObject myGameObject { get; private set; }
        protected Transform myTransform { get; private set; }
        
        public bool IsShow { get; private set; }

        public void __initialize()
        {
            myGameObject = gameObject;
            myTransform = transform;
            // FindChild looks only at direct children; if none is found, uiWidget stays null and
            // __setUIResolution skips it.
            var _uiWidget = myTransform.FindChild("Widget");
            if (_uiWidget != null)
                uiWidget = _uiWidget.GetComponent<UIWidget>();
            init();
            __UpdateLocalize();
        }

        public void __setUIResolution()
        {
            if (NonCreateSingleton<UIResolutionHelper>.Instance.root.fitWidth && uiWidget != null)
                uiWidget.SetAnchor((GameObject)null);
        }

        public void __destroy()
        {
            destroy();
        }

        public void __UpdateLocalize()
        {
            onLocalize();
        }

        public void ShowWindow(bool show = true)
        {
            // Only a repeated show is skipped; hiding always runs SetActive and
            // overrideShowWindow.
            if (show && IsShow)
                return;
            IsShow = show;
            myGameObject.SetActive(show);
            overrideShowWindow(show);
        }
        
        public void RefreshWindow()
        {
            // SendMessage reaches only this object's components, while BroadcastMessage also
            // reaches its children.
            myGameObject.SendMessage("Refresh", SendMessageOptions.DontRequireReceiver);
            myGameObject.BroadcastMessage("MarkAsChanged", SendMessageOptions.DontRequireReceiver);
        }

        public void ResizeColliderWindow()
        {
            myGameObject.BroadcastMessage("ResizeCollider", SendMessageOptions.DontRequireReceiver);
        }
        
        protected abstract void init();
        protected abstract void destroy();
        protected abstract void overrideShowWindow(bool show);
        protected abstract void onLocalize();
    }
}
