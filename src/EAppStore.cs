/// <summary>
/// Store a purchase was made in, as sent with the receipt; the number is the one
/// StoreManager.E_StoreType gives the same store.
/// </summary>
public enum EAppStore : byte
{
	Apple = 1,
}
