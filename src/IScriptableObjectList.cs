/// <summary>
/// Returns the list's objects as an array of the requested type T2.
/// </summary>
public interface IScriptableObjectList
{
	T2[] Objects<T2>();
}
