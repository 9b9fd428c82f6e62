/*
 * Singleton holding a plain list of T that is not kept across scene loads; Add allows duplicates
 * and Remove deletes one occurrence.
 */
using System.Collections.Generic;
using UnityEngine;

public class TypeRegistry<T, T2> : GameObjectSingleton<T2> where T2 : MonoBehaviour
{
    public readonly List<T> targets = new List<T>();

    protected override bool dontDestroyOnLoad => false;

    public void Add(T target)
    {
        targets.Add(target);
    }

    public void Remove(T target)
    {
        targets.Remove(target);
    }
}
