/*
 * Friend-list screen tabs, with game friends at 0 and Line friends at 1.
 */
using Script.Login.Line;

namespace Script.UI.Community.Data
{
    #region ::::  게임 친구 & 라인 친구 목록 상위 UI  ::::
    public enum E_TabType
    {
        GameFriend = 0,     // 게임 친구
        LineFriend = 1      // 라인 친구
    }
    #endregion
}
