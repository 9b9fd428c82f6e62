using System.Linq;
using UnityEngine;

/// <summary>
/// The base class for all scriptable dataBases
/// </summary>
public abstract class AbstractScriptableObjectDatabase : AbstractScriptableObjectList, IInternalRefresh
{
    /// <summary>
    /// Entries of every type; Objects picks out one type while keeping the inspector order.
    /// </summary>
    [SerializeField] protected ScriptableObject[] objects;

    [SerializeField]
    
    
    bool autoRefresh=true;

    /// <summary>
    /// Returns all objects of a specific type in the same order as the unity object holder
    /// </summary>
    public override T2[] Objects<T2>()
    {
        // Entries not of type T2 are skipped, so the result can be empty.
        return objects.OfType<T2>().ToArray();
    }
}
