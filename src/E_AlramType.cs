/// <summary>
/// Alarm kinds numbered by default: NONE is 0, Friend 1, Mail 2.
/// </summary>
public enum E_AlramType
{
	NONE,
	Friend,
	Mail
}
