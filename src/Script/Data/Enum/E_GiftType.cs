/*
 * Gift kinds numbered from NONE at 0 to BP at 7 in declared order.
 */
namespace Script.Data.Enum
{
	public enum E_GiftType
	{
		NONE,
		ITEM,
		GOLD,
		DIA,
		FP,
		EXP,
		AP,
		BP
	}
}
