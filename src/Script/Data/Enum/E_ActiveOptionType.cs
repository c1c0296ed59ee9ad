/*
 * Power-of-two option bits; the names match eDamageCondition, but the bit values differ.
 */
namespace Script.Data.Enum
{
	public enum E_ActiveOptionType
	{
		None = 0,
		Blow = 1,
		Stun = 2,
		Frozen = 4,
		Burn = 8,
		Slow = 16
	}
}
