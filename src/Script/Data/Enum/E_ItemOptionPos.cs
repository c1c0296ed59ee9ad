/*
 * Equipment option slots numbered from None 0 to PET 12 in declared order.
 */
namespace Script.Data.Enum
{
	public enum E_ItemOptionPos
	{
		None,
		WEAPON,
		SHIELD,
		ARMOR,
		EARRINGS,
		RING,
		BRACELET,
		NECKLACE,
		C_WEAPON,
		C_ARMOR,
		C_HELMET,
		C_BAG,
		PET
	}
}
