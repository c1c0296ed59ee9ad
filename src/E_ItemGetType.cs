/// <summary>
/// Three default-numbered kinds, 0 to 2: general, upgrade and costume combine.
/// </summary>
public enum E_ItemGetType
{
	GENERAL,
	UPGRADE,
	COSTUME_COMBINE
}
