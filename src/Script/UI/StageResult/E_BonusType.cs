using UnityEngine;
using Script.Base;
using Script.Battle.GamePlay;
using Script.Battle.UI;
using Script.Data;
using Script.Data.Table;
using Script.Data.Table.Table;
using Script.GameSystem.Manager;
using Script.UI.ToolTip;
using Util;
using Protocols;
using Script.Battle.GamePlay.Type;
using Script.Auth.Manager;
using Script.Data.Auth;
using Script.Data.Friend;
using Script.Renrenor;
using Script.Battle.GamePlay.Unit;
using Protocols.Game;
using Script.Data.Table;
using Script.Data.Table.Table;
using Script.Login.Line;

namespace Script.UI.StageResult
{
    /// <summary>
    /// No explicit values, so Mission is 0 and Buff is 4; inserting a member renumbers every member
    /// after it.
    /// </summary>
    public enum E_BonusType
    {
        Mission,
        Pet,
        Event,
        VIP,
        Buff,
    }
}
