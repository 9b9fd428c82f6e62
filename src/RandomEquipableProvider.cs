/*
 * Picks a random element of type T from a scriptable object list, using either Unity's random or a
 * supplied generator.
 */
using UnityEngine;


public static class RandomEquipableProvider
{
    public static T RandomObject<T>(AbstractScriptableObjectList list)
    {
        // Objects<T>() is called twice here, and an empty array makes index 0 out of range.
        return list.Objects<T>()[UnityEngine.Random.Range(0, list.Objects<T>().Length)];
    }

    public static T RandomObject<T>(AbstractScriptableObjectList list, RandomNumberGeneration.Random randomProvider)
    {
        return list.Objects<T>()[randomProvider.Next(0, list.Objects<T>().Length)];
    }
}
