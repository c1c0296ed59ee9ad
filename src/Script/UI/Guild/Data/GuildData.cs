/*
 * Tab sets for guild content, guild creation and guild management; each enum starts at 0, and
 * E_GuildContent does so implicitly.
 */
namespace Script.UI.Guild.Data
{
    public enum E_GuildContent
    {
        Management,
        Skill,
        Shop,
        VIP,
    }

    public enum E_GuildCreateTab
    {
        Recommend = 0,
        Rank,
        Create,
        Join,
    }

    public enum E_GuildManagementTab
    {
        Info = 0,
        Request,
        Board,
    }
}
