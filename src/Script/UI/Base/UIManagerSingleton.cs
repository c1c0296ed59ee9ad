/*
 * Keeps a static registry of live singleton UI managers, keyed by their concrete type, and uses it
 * to set multitouch on the UICamera event handler. Each UIManagerSingleton<T> registers itself and
 * sets its static Instance in __initialize, and unregisters in OnDestroy. SetVisible changes the
 * root panel's alpha, then turns multitouch on or off, and turns it off only when no registered
 * multitouch UI is still visible. Init must run once so the flag is recomputed after every scene
 * change.
 */
using System;
using System.Collections.Generic;
using Script.UI.Base;
using UnityEngine;
using Script.GameSystem.Manager;

namespace Script.UI.Base
{
    public static class UIManagerSingleton
    {
        /// <summary>
        /// Guards Init so the scene-change handler is subscribed only once.
        /// </summary>
        private static bool isInit = false;
        /// <summary>
        /// dic serves lookups by type and list serves the scan in IsVisibleMultiTouchUI, so both
        /// are updated together.
        /// </summary>
        private static Dictionary<Type, IUIManagerSingleton> dic = new Dictionary<Type, IUIManagerSingleton>();
        private static List<IUIManagerSingleton> list = new List<IUIManagerSingleton>();
        
        public static void Init()
        {
            if (isInit)
                return;
            LoadingManager.OnSceneChangeEnd += onSceneChangeEnd;
            isInit = true;
        }
        
        public static IUIManagerSingleton GetInstance(Type type)
        {
            // Returns null instead of throwing when no instance of that type is registered.
            return dic.ContainsKey(type) ? dic[type] : null;
        }
        
        public static void AddInstance(Type type, IUIManagerSingleton singleton)
        {
            if (dic.ContainsKey(type))
                Constants.LogError("싱글턴이 두개이상 생성될수는 없습니다.");
            dic.Add(type, singleton);
            list.Add(singleton);
        }

        public static void RemoveInstance(Type type)
        {
            if (dic.ContainsKey(type))
            {
                // The list entry is found through the dic value, so it is removed before the dic
                // key.
                list.Remove(dic[type]);
                dic.Remove(type);
            }
        }

        public static void RemoveAll()
        {
            list.Clear();
            dic.Clear();
        }

        public static bool IsVisibleMultiTouchUI
        {
            get
            {
                for (var i = 0; i < list.Count; i++)
                {
                    // Counts only entries that are both multitouch by UIType and visible, so a
                    // hidden multitouch UI does not keep multitouch on.
                    if (list[i].GetUIType.IsMultiTouch && list[i].GetIsVisible)
                        return true;
                }
                return false;
            }
        }
        
        private static void onSceneChangeEnd()
        {
            // Town and title levels force multitouch off, whatever UIs are visible.
            if (LoadingManager.LevelIsTown || LoadingManager.LevelIsTitle)
            {
                if (UICamera.eventHandler != null)
                    UICamera.eventHandler.allowMultiTouch = false;
            }
            else
            {
                if (UICamera.eventHandler != null)
                    UICamera.eventHandler.allowMultiTouch = IsVisibleMultiTouchUI;
            }
        }
    }

    /// <summary>
    /// The self-referencing constraint gives each concrete manager its own static Instance and
    /// IsVisible.
    /// </summary>
    public abstract class UIManagerSingleton<T> : UIManagerBase<T>, IUIManagerSingleton where T : UIManagerSingleton<T>
    {
        public static T Instance { get; private set; }
        public static bool IsVisible { get; private set; }
        public static bool IsCreated => Instance != null;

        public static void DestroyUI(Action onDestroy = null)
        {
            // Returns early only when the UI is neither created nor visible.
            if (IsCreated == false && IsVisible == false)
                return;
            Instance._destroy_ui(onDestroy);
        }

        private void _destroy_ui(Action onDestroy)
        {
            base.DestroyUI(onDestroy);
        }
        
        public void SetVisible(bool visible)
        {
            // Repeated calls with the same value do nothing, so onVisibleUI runs only on a real
            // change.
            if (IsVisible == visible)
                return;
            IsVisible = visible;

            myRootPanel.alpha = visible ? 1 : 0;
            __setVisible(visible);

            if (visible)
            {
                // Multitouch is set before the refresh and before onVisibleUI runs.
                setMultiTouchEnable();
                RefreshUI();
            }
            else
            {
                // IsVisible is already false here, so this UI no longer counts, and multitouch
                // stays on only if another visible multitouch UI remains.
                setMultiTouchDisable();
            }

            onVisibleUI(visible);
        }

        public void RefreshUI()
        {
            myRootPanel.Refresh();
            myRootPanel.BroadcastMessage("MarkAsChanged", SendMessageOptions.DontRequireReceiver);
        }

        public void ResizeColliderUI()
        {
            myRootPanel.BroadcastMessage("ResizeCollider", SendMessageOptions.DontRequireReceiver);
        }

        protected abstract void __setVisible(bool visible);

        protected virtual void onVisibleUI(bool isVisible)
        {
        }

        protected override void __initialize()
        {
            // Registers and marks the UI visible before the base initialization runs.
            UIManagerSingleton.AddInstance(typeof(T), this);
            Instance = (T) this;
            IsVisible = true;
            setMultiTouchEnable();
            base.__initialize();
        }

        protected override void __destroy()
        {
            base.__destroy();
            if (thisType != null && thisType.IsMultiTouch)
                setMultiTouchDisable();
        }

        protected override void OnDestroy()
        {
            // Unregisters and clears IsVisible before the base teardown.
            UIManagerSingleton.RemoveInstance(typeof(T));
            IsVisible = false;
            base.OnDestroy();
        }

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void Start()
        {
            base.Start();
        }

        private static void setMultiTouchEnable()
        {
            if (LoadingManager.LevelIsTown)
                return;
            // thisType is the manager's UIType, and it may be null.
            if (thisType != null && thisType.IsMultiTouch && UICamera.eventHandler != null)
                UICamera.eventHandler.allowMultiTouch = true;
        }

        private static void setMultiTouchDisable()
        {
            if (UIManagerSingleton.IsVisibleMultiTouchUI is false && UICamera.eventHandler != null)
                UICamera.eventHandler.allowMultiTouch = false;
        }
        
        /// <summary>
        /// These instance accessors expose the static state through IUIManagerSingleton, so the
        /// non-generic registry can read it.
        /// </summary>
        public bool GetIsCreated => IsCreated;
        public bool GetIsVisible => IsVisible;
        public UIType GetUIType => thisType;
    }
}
