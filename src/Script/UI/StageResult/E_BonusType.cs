/*
 * Bonus categories for the stage result screen, implicitly numbered 0 to 4 with Mission first.
 */
using UnityEngine;
using Script.Data;
using Script.GameSystem.Manager;
using Script.UI.ToolTip;
using Script.Login.Line;

namespace Script.UI.StageResult
{
    public enum E_BonusType
    {
        Mission,
        Pet,
        Event,
        VIP,
        Buff,
    }
}
