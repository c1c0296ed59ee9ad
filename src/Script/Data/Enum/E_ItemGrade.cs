/*
 * Grades rise by ten per letter, with minus one below and plus one above, so D_GRADE 10 has
 * D_MINUS 9 and D_PLUS 11.
 */
namespace Script.Data.Enum
{
	public enum E_ItemGrade
	{
		NONE = -1,
		N_GRADE = 0,
		D_MINUS = 9,
		D_GRADE = 10,
		D_PLUS = 11,
		C_MINUS = 19,
		C_GRADE = 20,
		C_PLUS = 21,
		B_MINUS = 29,
		B_GRADE = 30,
		B_PLUS = 31,
		A_MINUS = 39,
		A_GRADE = 40,
		A_PLUS = 41,
		S_MINUS = 49,
		S_GRADE = 50,
		S_PLUS = 51,
		H_MINUS = 59,
		H_GRADE = 60,
		H_PLUS = 61
	}
}
