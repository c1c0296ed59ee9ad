/*
 * Contract for singleton UI managers: they report whether they are created and visible, toggle
 * visibility, and expose their UIType.
 */
using UnityEngine;

namespace Script.UI.Base
{
    /// <summary>
    /// UI-매니저 싱글톤 인터페이스
    /// </summary>
    public interface IUIManagerSingleton
    {
        bool GetIsCreated { get; }
        bool GetIsVisible { get; }
        void SetVisible(bool visible);
        UIType GetUIType { get; }
    }
}
