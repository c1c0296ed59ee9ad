/*
 * League screen tabs: Home 0, Intro 1, Reward 2.
 */
namespace Script.UI.League
{
    public enum E_LeagueTab
    {
        Home = 0,
        Intro,
        Reward,
    }
}
