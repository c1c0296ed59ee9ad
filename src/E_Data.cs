/// <summary>
/// Special values of the data ids: NONE (0) marks an empty item or skill slot.
/// </summary>
public enum E_Data
{
	NONE = 0,
}
