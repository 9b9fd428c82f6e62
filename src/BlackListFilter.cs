/*
 * List filter that, while active, rejects elements found in a set of ScriptableObjects; while
 * inactive, every element passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BlackListFilter : AbstractObjectListFilter
{
    public bool active;

    /// <summary>
    /// Because this is a HashSet, adding a duplicate or removing an absent object leaves it
    /// unchanged.
    /// </summary>
    private readonly HashSet<ScriptableObject> blacklist = new HashSet<ScriptableObject>();

    public void Add(ScriptableObject obj)
    {
        blacklist.Add(obj);
    }

    public void Add(ScriptableObject[] objs)
    {
        foreach(var obj in objs)
        {
            Add(obj);
        }
    }

    public void Remove(ScriptableObject obj)
    {
        blacklist.Remove(obj);
    }

    public void Remove(ScriptableObject[] objs)
    {
        foreach(var obj in objs)
        {
            Remove(obj);
        }
    }

    protected override bool Filter<T>(T elem)
    {
        if (!active)
            return true;
        // Elements that are not ScriptableObjects are looked up as null, so they pass unless null
        // was added.
        return !blacklist.Contains(elem as ScriptableObject);
    }
}
