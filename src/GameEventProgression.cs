using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game events a map mission can carry, unlocked step by step with the progress to the final
/// wave, and the chance that a mission carries one at all.
/// </summary>
[CreateAssetMenu(menuName = "RA/Modifiers/Game Event Progression")]
public class GameEventProgression : ScriptableObject
{
    [Serializable]
    public struct ProgressionStep
    {
        public float fromProgress;
        public AbstractGameEvent[] events;
    }

    [SerializeField, Range(0f, 1f)]
    private float eventProbability;

    [SerializeField]
    private ProgressionStep[] steps;

    public float EventProbability => eventProbability;

    /// <summary>
    /// Events of every step reached by the progress that support the map size, in step order. Of
    /// tiered events of the same kind only the highest tier reached is offered.
    /// </summary>
    public AbstractGameEvent[] AvailableEvents(float progress, int width, int height)
    {
        var mapSize = new Vector2(width, height);
        var unlocked = new List<AbstractGameEvent>();
        foreach (var step in steps ?? new ProgressionStep[0])
        {
            if (step.fromProgress > progress || step.events == null)
                continue;
            foreach (var gameEvent in step.events)
            {
                if (gameEvent != null && !unlocked.Contains(gameEvent) && gameEvent.SupportedByMapSize(mapSize))
                    unlocked.Add(gameEvent);
            }
        }

        var highestTiers = unlocked.OfType<TieredEvent>()
            .GroupBy(t => t.GetType())
            .ToDictionary(g => g.Key, g => g.Max(t => t.Tier));

        return unlocked
            .Where(e => !(e is TieredEvent tiered) || tiered.Tier == highestTiers[e.GetType()])
            .ToArray();
    }
}
