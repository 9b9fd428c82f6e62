/*
 * Keeps one shared RunState, created lazily on first read, reseeded on reset, or replaced by
 * injection.
 */
using UnityEngine;

public class RunStateFactory
{
    private static RunState _instance;

    public static RunState Instance
    {
        get => _instance ?? (_instance = new RunState());
    }

    public static void ResetInstance()
    {
        _instance = new RunState(UnityEngine.Random.Range(0, int.MaxValue));
    }

    public static void InjectInstance(RunState runState)
    {
        // Injecting null makes the next Instance read create a fresh RunState.
        _instance = runState;
    }
}
