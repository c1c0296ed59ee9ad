/*
 * Item set kinds starting at 1: COSTUME 1, H_GRADE 2, SEASON 3.
 */
namespace Script.Data.Enum
{
	public enum E_ItemSetType
	{
		COSTUME = 1,
		H_GRADE,
		SEASON
	}
}
