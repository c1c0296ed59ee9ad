using System;
using System.Collections.Generic;
using UnityEngine;

namespace Script.UI.Base
{
    /// <summary>
    /// Base of every screen: CreateUI loads the view that UIType names for T, puts it under the UI
    /// root, initializes its windows and then the screen, and hands the screen to the caller.
    /// Screens that are not singletons (tool tip, touch notice, message box) can be open more than
    /// once; a singleton that is open is handed over as it is.
    /// </summary>
    public abstract class UIManagerBase<T> : FindComponent where T : UIManagerBase<T>
    {
        [SerializeField]
        private Script.UI.UIContainer.UIContainer uiContainer = new Script.UI.UIContainer.UIContainer();

        public Script.UI.UIContainer.UIContainer GetUIContainer => uiContainer;

        /// <summary>
        /// The entry of T, read by its class name; null when T has none.
        /// </summary>
        protected static UIType thisType => UIType.GetByManager(typeof(T).Name);

        /// <summary>
        /// Runs once the screen is gone, e.g. to show the next pop-up after it.
        /// </summary>
        public Action onDestroyUI { get; set; }

        protected UIPanel myRootPanel { get; private set; }
        protected Transform myTransform { get; private set; }

        private readonly List<WindowObject> windowList = new List<WindowObject>();
        private UIDepth uiDepth;
        private bool isInitialized;
        /// <summary>Set as the initialization begins: a screen whose initialization threw is not initialized again at Start.</summary>
        private bool isInitStarted;
        private bool isDestroyed;
        private Action onDestroyed;
        private Action backKeyAction;

        /// <summary>
        /// Opens a new instance of the screen; onCreate runs once its windows and the screen itself
        /// are initialized.
        /// </summary>
        public static void CreateUI(Action<T> onCreate = null)
        {
            // A singleton screen that is open already is not opened twice; the caller gets the open one.
            if (UIManagerSingleton.GetInstance(typeof(T)) is T open && open != null)
            {
                if (onCreate != null)
                    onCreate(open);
                return;
            }

            UIType type = thisType;
            if (type == null)
            {
                Constants.LogError("UIType이 없습니다: ", typeof(T).Name);
                return;
            }

            GameObject prefab = Resources.Load<GameObject>(type.Path);
            if (prefab == null)
            {
                Constants.LogError("경로가 잘못되었습니다: ", type.Path);
                return;
            }

            GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
            go.name = prefab.name;

            T instance = go.GetComponent<T>();
            if (instance == null)
            {
                Constants.LogError(type.Path, " has no ", typeof(T).Name);
                UnityEngine.Object.Destroy(go);
                return;
            }

            instance.__initialize();

            if (onCreate != null)
                onCreate(instance);
        }

        /// <summary>
        /// Closes this screen; it is removed at the end of the frame and onDestroy runs then.
        /// </summary>
        public void DestroyUI(Action onDestroy = null)
        {
            if (onDestroy != null)
                onDestroyed += onDestroy;
            UnityEngine.Object.Destroy(gameObject);
        }

        /// <summary>
        /// The first window of type W, or null when the screen has none.
        /// </summary>
        public W GetWindow<W>() where W : WindowObject
        {
            for (int i = 0; i < windowList.Count; i++)
            {
                if (windowList[i] is W window)
                    return window;
            }
            return null;
        }

        protected void ShowWindowAll(bool show)
        {
            for (int i = 0; i < windowList.Count; i++)
                windowList[i].ShowWindow(show);
        }

        /// <summary>
        /// The back key closes the last of the given windows that is showing; with none showing it
        /// runs the screen's default back key, which closes the screen.
        /// </summary>
        protected void onCloseWindow(params WindowObject[] windows)
        {
            for (int i = windows.Length - 1; i >= 0; i--)
            {
                if (windows[i] != null && windows[i].IsShow)
                {
                    windows[i].ShowWindow(false);
                    return;
                }
            }
            DestroyUI();
        }

        protected virtual void onBackKey()
        {
            DestroyUI();
        }

        /// <summary>
        /// A change of language (NGUILocalization broadcasts OnLocalize under the UI root) labels
        /// the open screen's windows again.
        /// </summary>
        private void OnLocalize()
        {
            if (!isInitialized || isDestroyed)
                return;
            for (int i = 0; i < windowList.Count; i++)
            {
                if (windowList[i] != null)
                    windowList[i].__UpdateLocalize();
            }
        }

        protected abstract void init();
        protected abstract void destroy();

        protected virtual void Awake()
        {
            myTransform = transform;
        }

        /// <summary>
        /// A screen placed in a scene, not opened through CreateUI, initializes itself here.
        /// </summary>
        protected virtual void Start()
        {
            if (!isInitStarted)
                __initialize();
        }

        protected virtual void OnDestroy()
        {
            try
            {
                if (isInitialized && !isDestroyed)
                {
                    isDestroyed = true;
                    __destroy();
                }
            }
            finally
            {
                // The callbacks run even when a window failed to clean up.
                Action action = onDestroyed;
                onDestroyed = null;
                if (action != null)
                    action();

                action = onDestroyUI;
                onDestroyUI = null;
                if (action != null)
                    action();
            }
        }

        /// <summary>
        /// Puts the screen in the depth order under the UI root, initializes every window (hidden
        /// ones included), then the screen, and registers its back key.
        /// </summary>
        protected virtual void __initialize()
        {
            isInitStarted = true;
            myTransform = transform;
            myRootPanel = GetComponent<UIPanel>();

            UIType type = thisType;
            uiDepth = UIDepth.AddDepthManaged(type == null ? null : type.FixedDepth, gameObject, type != null && type.IgnoreRatio);

            windowList.Clear();
            windowList.AddRange(GetComponentsInChildren<WindowObject>(true));
            for (int i = 0; i < windowList.Count; i++)
                windowList[i].__initialize();

            // Windows fit the screen only once the resolution helper has measured the root.
            UIResolutionHelper helper = NonCreateSingleton<UIResolutionHelper>.Instance;
            if (helper != null && helper.root != null)
            {
                for (int i = 0; i < windowList.Count; i++)
                    windowList[i].__setUIResolution();
            }

            isInitialized = true;
            init();

            if (type != null && type.UseBackKey)
                setBackKey(true);
        }

        protected virtual void __destroy()
        {
            setBackKey(false);

            for (int i = 0; i < windowList.Count; i++)
            {
                if (windowList[i] != null)
                    windowList[i].__destroy();
            }

            destroy();

            if (uiDepth != null)
            {
                UIDepth.RemoveDepthManaged(uiDepth);
                uiDepth = null;
            }
        }

        /// <summary>
        /// Puts onBackKey on top of the back key's handlers, or takes it off.
        /// </summary>
        protected void setBackKey(bool use)
        {
            if (use && backKeyAction == null)
            {
                backKeyAction = onBackKey;
                sendBackKey("AddEvent", backKeyAction);
            }
            else if (!use && backKeyAction != null)
            {
                sendBackKey("RemoveEvent", backKeyAction);
                backKeyAction = null;
            }
        }

        /// <summary>
        /// The back key object keeps a stack of handlers; it is reached by its class name, so a
        /// scene without it simply has no back key.
        /// </summary>
        private static void sendBackKey(string method, Action action)
        {
            foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (behaviour.GetType().Name == "AndroidBackKey")
                {
                    behaviour.SendMessage(method, action, SendMessageOptions.DontRequireReceiver);
                    return;
                }
            }
        }
    }
}
