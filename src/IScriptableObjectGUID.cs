/// <summary>
/// Exposes a GUID string and a __SetGUID setter for it.
/// </summary>
public interface IScriptableObjectGUID
{
	string GUID { get; }

	void __SetGUID(string guid);
}
