/// <summary>
/// Starts at 1, so Update is 2 and Remove is 3, and 0 matches no member.
/// </summary>
public enum E_ItemUpdateType
{
	Create = 1,
	Update,
	Remove
}
