/*
 * Maps NGUI toggles under one root to enum values and tracks which tab is selected. Toggles are
 * registered through AddTab, or through FindChildsInToggleHelper, which pairs child toggles with
 * enum values in order. Each registered toggle gets a handler that sets SelectedTab when it turns
 * on, which in turn raises onChangedTab. SelectTab turns a toggle on from code, optionally with a
 * callback that runs once. Per-tab callbacks can be added, removed or cleared.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Script.UI.Common
{
    public class TabHelper<TEnum> where TEnum : IConvertible
    {
        private GameObject root;

        private TEnum selectedTab;
        public TEnum SelectedTab
        {
            get { return selectedTab; }
            // Raises onChangedTab on every assignment, even when the same tab is selected again.
            private set
            {
                selectedTab = value;
                if(onChangedTab != null)
                {
                    onChangedTab(selectedTab);
                }
                
            }
        }

        public Action<TEnum> onChangedTab;

        /// <summary>
        /// Holds the pending one-shot callback so that the closure can remove itself from the
        /// toggle's onChange list after running.
        /// </summary>
        private EventDelegate.Callback onDisposableCallBack;

        private Dictionary<TEnum, UIToggleHelper> ToggleDictionary = new Dictionary<TEnum, UIToggleHelper>();

        public bool IsActive
        {
            get { return root.activeSelf; }
        }

        public TabHelper(GameObject root)
        {
            this.root = root;

            // The IConvertible constraint admits non-enum types. This only logs, and
            // Enum.GetValues in FindChildsInToggleHelper throws ArgumentException for such a type.
            if (typeof(TEnum).IsEnum == false)
            {
                Constants.LogError("T is not Enum");
            }
        }

        public void SetActive(bool rootActive)
        {
            root.SetActive(rootActive);
        }

        public List<UIToggleHelper> GetToggleList()
        {
            // Returns a copy, so changing the list does not change the registered tabs.
            return new List<UIToggleHelper>(ToggleDictionary.Values);
        }

        public UIToggleHelper GetToggle(TEnum type)
        {
            if (ToggleDictionary.ContainsKey(type))
                return ToggleDictionary[type];

            return null;
        }

        public void SelectTab(TEnum type, EventDelegate.Callback onChangeDisposable = null)
        {
            if(ToggleDictionary.ContainsKey(type) == false)
            {
                Constants.Log("해당 탭이 없습니다. Type : " + type);
                return;
            }

            // While the root is inactive the request is dropped entirely, and the one-shot
            // callback is not attached.
            if (!IsActive)
                return;

            if (onChangeDisposable != null)
            {
                // Runs the caller's callback once, then unhooks itself and clears the field so it
                // does not fire on later changes.
                onDisposableCallBack = () =>
                {
                    onChangeDisposable();
                    EventDelegate.Remove(ToggleDictionary[type].onChange, onDisposableCallBack);
                    onDisposableCallBack = null;
                };
                EventDelegate.Add(ToggleDictionary[type].onChange, onDisposableCallBack);
            }

            ToggleDictionary[type].value = true;
        }

        public void FindChildsInToggleHelper(EventDelegate.Callback onChange = null)
        {
            if (root == null)
                return;

            // Enum.GetValues orders values by their underlying number, and GetComponentsInChildren
            // walks the hierarchy skipping inactive toggles. The n-th active toggle therefore gets
            // the n-th lowest enum value.
            var values = Enum.GetValues(typeof(TEnum));
            var valueCount = values.Length;
            int valueIndex = 0;

            foreach (var toggle in root.GetComponentsInChildren<UIToggleHelper>())
            {
                // With three enum values and four toggles, the first three are registered, then a
                // warning is logged and the fourth is skipped. With fewer toggles than values, the
                // remaining values get no tab.
                if (valueIndex < valueCount)
                {
                    AddTab((TEnum)values.GetValue(valueIndex), toggle, onChange);
                    valueIndex++;
                }
                else
                {
                    Constants.LogWarning("토글의 갯수가 열거형의 value값보다 많습니다.");
                    break;
                }
            }
        }

        public void AddTab(TEnum type, UIToggleHelper toggle, EventDelegate.Callback onChange = null)
        {
            // A duplicate type is ignored: neither the toggle nor its onChange callback is
            // registered.
            if (ToggleDictionary.ContainsKey(type))
            {
                Constants.Log("이미 등록된 탭입니다.");
                return;
            }

            ToggleDictionary.Add(type, toggle);
            EventDelegate.Add(toggle.onChange, () =>
            {
                // UIToggle.current is the toggle currently sending its change, so only the toggle
                // being switched on updates SelectedTab.
                if (UIToggle.current.value)
                {
                    SelectedTab = type;
                }
            });

            if (onChange != null)
            {
                EventDelegate.Add(toggle.onChange, onChange);
            }
        }

        public void AddCallBack(TEnum type, EventDelegate.Callback onChange)
        {
            if (ToggleDictionary.ContainsKey(type) == false)
                return;

            EventDelegate.Add(ToggleDictionary[type].onChange, onChange);
        }

        public void RemoveCallBack(TEnum type, EventDelegate.Callback onChange)
        {
            if (ToggleDictionary.ContainsKey(type) == false)
                return;

            EventDelegate.Remove(ToggleDictionary[type].onChange, onChange);
        }

        public void InitCallBackAll()
        {
            foreach(UIToggleHelper toggle in ToggleDictionary.Values)
            {
                // Clear also removes the handler AddTab attached, so afterwards SelectedTab and
                // onChangedTab no longer follow these toggles.
                toggle.onChange.Clear();
            }
        }

        public void InitCallBack(TEnum type)
        {
            if (ToggleDictionary.ContainsKey(type) == false)
                return;

            // Same as InitCallBackAll but for one tab; that tab stops updating SelectedTab.
            ToggleDictionary[type].onChange.Clear();
        }
    }
}
