using UnityEngine;

/// <summary>
/// An abstract scriptableObject for any database, not necesarrily a <see cref="WeaponDatabase"/>-type
/// </summary>
public abstract class AbstractScriptableObjectList : ScriptableObject, IScriptableObjectList
{
    /// <summary>
    /// Returns the entries that are of type T2.
    /// </summary>
    public abstract T2[] Objects<T2>();
}
