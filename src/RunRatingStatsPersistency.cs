/*
 * Saves and restores the run rating stats through an ES3File under a single key, as an array of
 * key/value entries.
 */
using System.Linq;


using UnityEngine;

[CreateAssetMenu(
     fileName = "RunRatingStatsPersistency",
     menuName = "Persistency/RunRatingStatsPersistency",
     order = 1)]
public class RunRatingStatsPersistency : ScriptableObject, ISubPersistencyModule
{
    private const string ratingStatsPersistencyKey = "ratingStats";

    public void Save(ES3File es3)
    {
        var entries = RunRatingStatsFactory.Instance.Dictionary.Select(s => new RunRatingStatEntry()
        {
            key = s.Key,
            value = s.Value
        }).ToArray();

        es3.Save(ratingStatsPersistencyKey, entries);
    }

    public void Load(ES3File es3, float loadedVersion, float currentVersion)
    {
        Debug.Log("Clear Run Rating Stats");
        // Clearing first means a save without the key loads as empty stats, rather than keeping
        // the current ones.
        RunRatingStatsFactory.Instance.Clear();
        if (!es3.KeyExists(ratingStatsPersistencyKey))
        {
            return;
        }

        // Entries are written back one by one, so a duplicate key keeps its last value.
        var stats = es3.Load<RunRatingStatEntry[]>(ratingStatsPersistencyKey);
        foreach (var statEntry in stats)
        {
            RunRatingStatsFactory.Instance.SaveStat(statEntry.key, statEntry.value);
        }
    }

    public void Clear(ES3File es3)
    {
        RunRatingStatsFactory.Instance.Clear();
        // Empties both the in-memory stats and the saved entry.
        es3.DeleteKey(ratingStatsPersistencyKey);
    }
}
