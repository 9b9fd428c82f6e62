/*
 * Top-level save entry point. It writes a version code and passes the shared ES3File to each
 * sub-persistency module on Save and Load. Persist then writes the file out through the
 * SaveFactory wrapper.
 */
using System.Linq;
using ES3Types;
using PS.SaveX;
using UnityEngine;

public class SaveGameManager : ScriptableObject
{
    [SerializeField]
    private int versionCode;
    
    [SerializeField]
    private ScriptableObject[] subPersisterProviders;

    private ISubPersistencyModule[] subPersisters;
    private const string sfVersionKey = "sf_version";

    public ES3File ES3File { get { return (SaveFactory.SaveFile as ES3SaveFile).ES; } }

    /// <summary>
    /// Resolved once and cached; later changes to subPersisterProviders are not picked up.
    /// </summary>
    private void resolveSubPersisters()
    {
        if (subPersisters == null && subPersisterProviders != null)
        {
            subPersisters = subPersisterProviders.Select(s => s as ISubPersistencyModule)
                .Where(s => s != null)
                .ToArray();
        }
    }

    public void Save()
    {
        resolveSubPersisters();
        var es3 = ES3File;
        es3.Save(sfVersionKey, versionCode);
        foreach (var persister in subPersisters)
        {
            persister.Save(es3);
        }
    }

    public void Load()
    {
        resolveSubPersisters();
        var es3 = ES3File;
        var loadedVersion = CurrentSaveFileVersion(es3);
        // Older saves, including files with no version key, have userLevel deleted before the
        // modules load.
        if (loadedVersion < 105f)
        {
            es3.DeleteKey("userLevel");
        }
        foreach (var persister in subPersisters)
        {
            // Modules receive both versions, as RunPersistencyManager uses with
            // clearWhenBelowVersion.
            persister.Load(es3, loadedVersion, versionCode);
        }
    }

    public static float CurrentSaveFileVersion(ES3File es3)
    {
        var prevVersion = 0f;
        if (es3.KeyExists(sfVersionKey))
        {
            // Stored as an int and returned as a float; 0 means no version was ever saved.
            prevVersion = (es3.Load<int>(sfVersionKey));
        }
        return prevVersion;
    }
    
    public void Persist()
    {
        (SaveFactory.SaveFile as ES3SaveFile).Save();
    }
}
