/*
 * Tag match team and rank tabs; E_TeamTab is internal to the assembly.
 */
namespace Script.UI.TagMatch.Data
{
    enum E_TeamTab
    {
        Friend = 0,
        LineFriend,
        MyCharacter,
    }
    public enum E_Tab
    {
        AllRank = 0,
        LineRank,
        Reward,
    }
}
