/*
 * Byte-backed league tiers ordered from None 0 up to Master 5.
 */
namespace Script.Data.Enum
{
	public enum E_LeagueGradeType : byte
	{
		None,
		Beginner,
		Bronze,
		Silver,
		Gold,
		Master
	}
}
