/// <summary>
/// Contract that takes data of a reference type and switches the active state.
/// </summary>
public interface IWrapContent<T> where T : class
{
	void SetData(T data);

	void SetActive(bool isActive);
}
