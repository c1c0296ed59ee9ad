/*
 * Item job classes starting at ALL 1, so ASSASSIN ends at 11.
 */
namespace Script.Data.Enum
{
	public enum E_ItemJob
	{
		ALL = 1,
		FIGHTER,
		MAGICIAN,
		THIEF,
		ARCHER,
		KNIGHT,
		WARRIOR,
		MAGE,
		BATTLE_MAGE,
		ROGUE,
		ASSASSIN
	}
}
