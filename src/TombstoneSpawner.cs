/*
 * Places a tombstone, scaled in with a short tween, where each character becomes completely
 * damaged. After SurvivorManager finishes spawning, a health-changed callback is attached to each
 * new character. Once IsCompletelyDamaged holds, that callback spawns the tombstone and detaches
 * itself, so each registration yields at most one tombstone. Registrations are kept in a
 * dictionary keyed by Character, so they can be removed one at a time or all at once on destroy.
 */
using System.Collections.Generic;
using DG.Tweening;
using PS.EDI.EventManager;
using UnityEngine;

public class TombstoneSpawner : MonoBehaviour
{
    private readonly Dictionary<Character, System.Action<float, float>> registeredCallbacks
        = new Dictionary<Character, System.Action<float, float>>();

    private readonly List<GameObject> tombstones = new List<GameObject>();
    private RAGameManager manager;

    [SerializeField]
    private GameObject tombstonePrefab;

    private SurvivorManager spawner;

    private void onGameStart(IEnumerable<CharacterBehaviour> spawnedCharacters)
    {
        // attach listeners to newly spawned characters
        foreach (var character in spawnedCharacters)
        {
            var c = character.Character;

            // Characters already tracked are skipped, so repeated FinishedSpawning events do not
            // stack callbacks.
            if (registeredCallbacks.ContainsKey(c))
                continue;
            addCallback(character, c);
        }
    }

    private void OnDestroy()
    {
        spawner.FinishedSpawning -= onGameStart;

        foreach (var registration in registeredCallbacks)
            registration.Key.Stats.HealthChanged -= registration.Value;
    }

    private void addCallback(CharacterBehaviour characterBehaviour, Character character)
    {
        // This extra wrapper is needed so we can cleanup properly
        var callback = new System.Action<float, float>((_, __) => { OnStatsOnHealthChanged(characterBehaviour); });
        character.Stats.HealthChanged += callback;
        registeredCallbacks.Add(character, callback);
    }

    private void OnStatsOnHealthChanged(CharacterBehaviour character)
    {
        if (!character.IsCompletelyDamaged)
            return;

        SpawnTombstone(character.transform.position);

        cleanupCallback(character);
    }

    private void cleanupCallback(CharacterBehaviour character)
    {
        var callback = registeredCallbacks[character.Character];
        character.Character.Stats.HealthChanged -= callback;
        registeredCallbacks.Remove(character.Character);
    }

    private void SpawnTombstone(Vector3 position)
    {
        var newTombstone = Instantiate(tombstonePrefab, position, Quaternion.identity);
        tombstones.Add(newTombstone);

        var t = newTombstone.transform;
        var targetScale = t.localScale;
        // Starts at zero scale and tweens back to the prefab's own scale over half a second.
        t.localScale = Vector3.zero;
        t.DOScale(targetScale, 0.5f).SetEase(Ease.InOutBack);
    }

    private void Start()
    {
        spawner = GameObjectSingleton<SurvivorManager>.Instance;
        spawner.FinishedSpawning += onGameStart;
    }
}
