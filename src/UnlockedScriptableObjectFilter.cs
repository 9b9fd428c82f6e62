/*
 * Hides objects that some specialization locks and that no specialization has made available yet.
 * Elements that are not ScriptableObjects are rejected even when IgnoreFilter is set.
 */
using BitStrap;
using UnityEngine;

public class UnlockedScriptableObjectFilter : AbstractObjectListFilter, IIgnorableFilter
{
    public bool IgnoreFilter { get; set; }

    [SerializeField] private RunSpecializationList runSpecializationList;

    protected override bool Filter<T2>(T2 elem) {
        RunSpecialization[] specializations = runSpecializationList.Objects<RunSpecialization>();
        ScriptableObject elemAsScriptable = elem as ScriptableObject;

        // An element passes when no specialization locks it, or when at least one specialization
        // reports it available.
        return elemAsScriptable != null 
               && (IgnoreFilter || (!specializations.Any(r => r.Locks(elemAsScriptable)) || specializations.Any(runSpecialization => runSpecialization.IsAvailable(elemAsScriptable))));
    }
}
