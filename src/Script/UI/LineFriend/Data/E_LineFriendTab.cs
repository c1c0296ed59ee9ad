/*
 * Line friend screen tabs, numbered 0 to 2.
 */
using Script.Data.Enum;

namespace Script.UI.LineFriend.Data
{
    public enum E_LineFriendTab
    {
        FriendList = 0,
        Rank,
        Invite,
    }
}
