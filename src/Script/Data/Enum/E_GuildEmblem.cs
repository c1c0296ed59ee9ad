/*
 * Two emblem layers: Icon is 0 and Background is 1.
 */
namespace Script.Data.Enum
{
	public enum E_GuildEmblem
	{
		Icon,
		Background
	}
}
