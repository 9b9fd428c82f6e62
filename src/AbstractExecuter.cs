/*
 * Singleton that calls ExecuteObject on every registered object once per Update, so many objects
 * share one Update call. Each frame the registry is copied into a buffer first, so objects
 * registered or deregistered during the pass are affected only from the next frame.
 */
using System.Collections.Generic;

using UnityEngine;

public abstract class AbstractExecuter<T, obj> : GameObjectSingleton<T> where T : MonoBehaviour
{
    protected readonly List<obj> registeredObjects = new List<obj>(500);

    protected readonly List<obj> registeredObjectsBuffer = new List<obj>(500);

    protected override bool dontDestroyOnLoad
    {
        get
        {
            return false;
        }
    }

    protected abstract void ExecuteObject(obj _obj);

    public void Register(obj _obj)
    {
        registeredObjects.Add(_obj);
    }

    public void Deregister(obj _obj)
    {
        // Remove drops only the first match, so an object registered twice stays in once.
        registeredObjects.Remove(_obj);
    }

    private void Update()
    {
        RunLoop();
    }

    private void RunLoop()
    {
        registeredObjectsBuffer.Clear();
        registeredObjectsBuffer.AddRange(registeredObjects);

        int count = registeredObjectsBuffer.Count;
        for (int i = 0; i < count; i++)
        {
            ExecuteObject(registeredObjectsBuffer[i]);
        }
    }
}
