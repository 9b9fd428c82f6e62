/// <summary>
/// Saves, loads (given loaded and current versions) and clears data in an ES3File.
/// </summary>
public interface ISubPersistencyModule
{
	void Save(ES3File es3);

	void Load(ES3File es3, float loadedVersion, float currentVersion);

	void Clear(ES3File es3);
}
