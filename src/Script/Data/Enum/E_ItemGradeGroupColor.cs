/*
 * Pairs each grade group with an integer value named as a color; NONE is -1 and N_GROUP is 0.
 */
namespace Script.Data.Enum
{
	public enum E_ItemGradeGroupColor
	{
		NONE = -1,
		N_GROUP = 0,
		D_GROUP = 12829635,
		C_GROUP = 2424340,
		B_GROUP = 50686,
		A_GROUP = 16670496,
		S_GROUP = 15160566,
		H_GROUP = 16703776
	}
}
