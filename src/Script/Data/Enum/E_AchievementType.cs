/*
 * Achievement goal kinds from None at 0 to LEAGUE_TRY at 17; inserting a member shifts every later
 * value.
 */
namespace Script.Data.Enum
{
	public enum E_AchievementType
	{
		None,
		CHAR_LEVEL,
		STAGE_CLEAR,
		MONSTER_COUNT,
		STAGE_CLEAR_COUNT,
		ITEM_UPGRADE_GRADE,
		LEAGUE_WIN,
		GUILD_JOIN,
		TRIALTOWER_TRY,
		PVP_WIN,
		ITEM_UPGRADE,
		ITEM_SOUL,
		ITEM_DISMANTLE,
		STAGE_CLEAR_MODE,
		RAID_CLEAR,
		FRIEND_BUDDY,
		ITEM_GET,
		LEAGUE_TRY
	}
}
