/*
 * Cheating-state codes with Clear as the default zero, and byte-backed timeline types numbered 1
 * to 5.
 */
namespace Script.Login.Line
{
    /// <summary>
    /// 탈옥 유무 확인
    /// </summary>
    public enum E_CheatingState
    {
        Clear = 0,
        Root = 1,
        Cheat = 2,
    }
    public enum E_LineTimeLineType : byte
    {
        CASH_SHOP = 1,
        CASH_SHOP_PACKAGE = 2,
        ITEM_SEAL_OFF = 3,
        CHARACTER_LEVEL_UP = 4,
        LEAGUE_GRADE_UP = 5,
    }
}
