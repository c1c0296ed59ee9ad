/*
 * Grade groups starting with NONE at -1, then N_GROUP 0 through H_GROUP 6.
 */
namespace Script.Data.Enum
{
	public enum E_ItemGradeGroup
	{
		NONE = -1,
		N_GROUP,
		D_GROUP,
		C_GROUP,
		B_GROUP,
		A_GROUP,
		S_GROUP,
		H_GROUP
	}
}
