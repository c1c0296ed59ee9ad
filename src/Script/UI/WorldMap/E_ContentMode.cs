/*
 * World map content modes; NONE is 0 and the others count up to 5.
 */
namespace Script.UI.WorldMap
{
    public enum E_ContentMode
    {
        NONE = 0,
        Raid,
        League,
        DailyDungeon,
        TimeCircle,
        InfinityForest,
    }
}
