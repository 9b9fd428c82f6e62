/*
 * Spawns the prefab as a child of each alive survivor and keeps track of every instance. One
 * method spawns it plainly; the other also passes a target position to any ITargetSetter on it.
 * Each instance is passed to postProcessSpawnedPrefab. All tracked instances are destroyed when a
 * won wave begins or when StopAllPreviouslySpawnedInstances is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A concrete subclass is needed because Unity serializes a generic UnityEvent only through one, so
/// it can show in the inspector.
/// </summary>
[System.Serializable]
public class GOUnityEvent : UnityEvent<GameObject>
{
}

/// <summary>
/// Uses a position and  and spawns the given prefab as childs to all alive survivors.
/// </summary>
public class GiveAllCharactersPrefab : MonoBehaviour
{
    private readonly List<GameObject> spawnedInstances = new List<GameObject>();
    private RAGameManager gameManager;

    [SerializeField] private GOUnityEvent postProcessSpawnedPrefab;
    [SerializeField] private GameObject prefab;

    private void Awake()
    {
        gameManager = RAGameManager.FindInstance();
        // Subscribed in Awake and removed in OnDestroy, so instances are cleared on a won wave
        // even while this component is disabled.
        gameManager.WaveWonBegin += OnWaveWonBegin;
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.WaveWonBegin -= OnWaveWonBegin;
        }
    }

    private void OnWaveWonBegin(int waveNumber)
    {
        StopAllPreviouslySpawnedInstances();
    }

    public void StopAllPreviouslySpawnedInstances()
    {
        foreach (var element in spawnedInstances)
        {
            Destroy(element);
        }

        spawnedInstances.Clear();
    }

    public void GiveAllCharactersMyPrefab()
    {
        var aliveChars = GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam;
        foreach (var c in aliveChars)
        {
            var spawnedPrefab = Instantiate(prefab, c.transform);
            postProcessSpawnedPrefab.Invoke(spawnedPrefab);
            spawnedInstances.Add(spawnedPrefab);
        }
    }

    public void GiveCharactersTargetedPrefab(Vector3 pos)
    {
        var aliveChars = GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam;

        foreach (var c in aliveChars)
        {
            var spawnedPrefab = Instantiate(prefab, c.transform);
            // The target is set right after Instantiate, before the instance's Start runs;
            // CharacterTeleporter relies on this.
            spawnedPrefab.GetComponent<ITargetSetter>()?.SetTarget(pos);
            postProcessSpawnedPrefab.Invoke(spawnedPrefab);
            spawnedInstances.Add(spawnedPrefab);
        }
    }
}
