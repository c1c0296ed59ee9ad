/*
 * Infinity Forest tabs, implicitly numbered 0 to 2 with Info first.
 */
namespace Script.UI.InfinityForest.Data
{
    public enum E_Tab
    {
        Info,
        Rank,
        Reward,
    }
}
