/*
 * Fixed league points per outcome: attack success 9, attack fail 0, defense success 3, defense
 * fail -5.
 */
namespace Script.Data.Enum
{
	public enum E_LeagueScore
	{
		AttackSuccess = 9,
		AttackFail = 0,
		DefenseSuccess = 3,
		DefenseFail = -5
	}
}
