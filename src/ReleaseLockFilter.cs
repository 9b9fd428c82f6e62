/*
 * Passes only ScriptableObjects that are absent from releaseLocked. Any element that is not a
 * ScriptableObject is rejected.
 */
using BitStrap;
using UnityEngine;

public class ReleaseLockFilter : AbstractObjectListFilter
{
    [SerializeField] private ScriptableObject[] releaseLocked;
    protected override bool Filter<T2>(T2 elem)
    {
        ScriptableObject elemAsScriptable = elem as ScriptableObject;
        return elemAsScriptable != null && !releaseLocked.Any(r => r == elemAsScriptable);
    }
}
