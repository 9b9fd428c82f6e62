/*
 * Stores each run specialization's leveling under its own key, runSpecializationProgress_ plus the
 * id, and restores it on load.
 */
using ES3Types;
using UnityEngine;

public class RunSpecializationPersistency : ScriptableObject, ISubPersistencyModule
{
    [SerializeField]
    private RunSpecializationList runSpecializations;
    private const string runSpecializationProgressKey = "runSpecializationProgress";
    public void Save(ES3File es3)
    {
        foreach (var runSpecialization in runSpecializations.Objects<RunSpecialization>())
        {
            var saveKey = $"{runSpecializationProgressKey}_{runSpecialization.SpecializationId}";
            es3.Save(saveKey, runSpecialization.Leveling);
        }
    }

    public void Load(ES3File es3, float loadedVersion, float currentVersion)
    {
        foreach (var runSpecialization in runSpecializations.Objects<RunSpecialization>())
        {
            var saveKey = $"{runSpecializationProgressKey}_{runSpecialization.SpecializationId}";
            var exists = es3.KeyExists(saveKey);
            // A specialization with no saved key starts over with new Leveling(1, 0).
            runSpecialization.Leveling = exists ? es3.Load<Leveling>(saveKey) : new Leveling(1, 0);
        }
    }

    /// <summary>
    /// Does nothing, so saved levelings stay in place when the save is cleared.
    /// </summary>
    public void Clear(ES3File es3)
    {
    }
}
