/*
 * Achievement categories starting at 1: Daily 1, Weeks 2, Achievement 3.
 */
namespace Script.Data.Enum
{
	public enum E_AchievementCategory
	{
		Daily = 1,
		Weeks,
		Achievement
	}
}
