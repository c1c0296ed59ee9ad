/*
 * Tab bar of the skill window with four toggles (equip, active, passive, combo) and a close
 * button. init looks the widgets up by name and hooks each toggle's onChange to actionTab, which
 * passes the chosen tab on to onChangeTab. SelectTab switches a toggle on from code, and
 * onLocalize fills the title and tab captions. init has to run before onClickedExit is assigned,
 * since init is what finds btnClose.
 */
using UnityEngine;
using System;
using Script.Data.Manager;
using Script.Data.Enum;
using Script.UI.Base;
using Script.UI.Common;

namespace Script.UI.Skill
{
    public class SkillWindow : WindowObject
    {
        private UIToggleHelper toggleEquip;
        private UIToggleHelper toggleActive;
        private UIToggleHelper togglePassive;
        private UIToggleHelper toggleCombo;

        private UILabel labelUIName;
        private UIButton btnClose;

        public EventDelegate.Callback onClickedExit
        {
            set
            {
                // Adds to the button's onClick list rather than replacing it, so every assignment
                // keeps the earlier callbacks.
                EventDelegate.Add(btnClose.onClick, value);
            }
        }

        public System.Action<E_Tab> onChangeTab;

        protected override void init()
        {
            labelUIName = GetUIContainer.Get<UILabel>("LabelUIName");
            btnClose = GetUIContainer.Get<UIButton>("BtnClose");

            toggleEquip = GetUIContainer.Get<UIToggleHelper>("ToggleEquip");
            toggleActive = GetUIContainer.Get<UIToggleHelper>("ToggleActive");
            togglePassive = GetUIContainer.Get<UIToggleHelper>("TogglePassive");
            toggleCombo = GetUIContainer.Get<UIToggleHelper>("ToggleCombo");

            EventDelegate.Add(toggleEquip.onChange, () => { actionTab(E_Tab.Equip); });
            EventDelegate.Add(toggleActive.onChange, () => { actionTab(E_Tab.Active); });
            EventDelegate.Add(togglePassive.onChange, () => { actionTab(E_Tab.Passive); });
            EventDelegate.Add(toggleCombo.onChange, () => { actionTab(E_Tab.Combo); });
        }

        protected override void destroy()
        {

        }

        protected override void overrideShowWindow(bool show)
        {
        }

        protected override void onLocalize()
        {
            UICustomUtils.SetText(labelUIName, E_LocalizeKey.A255);
            toggleEquip.LocalKey = E_LocalizeKey.A419;
            toggleActive.LocalKey = E_LocalizeKey.A256;
            togglePassive.LocalKey = E_LocalizeKey.A257;
            toggleCombo.LocalKey = E_LocalizeKey.A258;
        }

        private void actionTab(E_Tab tab)
        {
            // In an NGUI toggle group onChange also fires for the toggle being switched off;
            // UIToggle.current is the toggle raising the event, so only the newly selected tab is
            // reported.
            if(UIToggle.current.value == false)
            {
                return;
            }
            CustomUtils.Execute(onChangeTab, tab);
        }

        public void SelectTab(E_Tab tab)
        {
            // Only turns the matching toggle on; onChangeTab is not called here directly, so any
            // report comes back through that toggle's own onChange. Tabs not listed change
            // nothing.
            switch(tab)
            {
                case E_Tab.Equip:
                    {
                        toggleEquip.value = true;
                        break;
                    }
                case E_Tab.Active:
                    {
                        toggleActive.value = true;
                        break;
                    }
                case E_Tab.Passive:
                    {
                        togglePassive.value = true;
                        break;
                    }
                case E_Tab.Combo:
                    {
                        toggleCombo.value = true;
                        break;
                    }
            }
        }
    }
}
