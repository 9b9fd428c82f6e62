using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Decides which special zombie types a run has met so far: at each new threat iteration it adds
/// AmountForIterations random types from the tier that iteration unlocks.
/// </summary>
public class AvailableZombieManager : MonoBehaviour
{
    [Serializable]
    public class ZombieTierEntry
    {
        /// <summary>
        /// The first threat iteration that draws from this tier.
        /// </summary>
        public int requiredThreatIteration;
        public TieredAvailableZombies zombieTier;
    }

    [SerializeField] private ZombieTierEntry[] zombiesForTiers = new ZombieTierEntry[0];
    [SerializeField] private int amountForIterations = 1;

    private readonly List<ZombieSpawn> selectedZombieTypes = new List<ZombieSpawn>();
    private readonly List<ZombieSpawn> newestZombieTypes = new List<ZombieSpawn>();
    private ZombieThreatManager threatManager;
    private int lastIteration = -1;

    public ZombieTierEntry[] ZombiesForTiers => zombiesForTiers;

    public int AmountForIterations
    {
        get => amountForIterations;
        set => amountForIterations = value;
    }

    public List<ZombieSpawn> SelectedZombieTypes => selectedZombieTypes;

    /// <summary>
    /// The types added by the latest threat iteration.
    /// </summary>
    public List<ZombieSpawn> NewestZombieTypes => newestZombieTypes;

    /// <summary>
    /// The threat iteration that added NewestZombieTypes; -1 before any were added.
    /// </summary>
    public int NewestIteration { get; private set; } = -1;

    public bool Initialized { get; private set; }

    public event Action OnInitialized;

    public event Action OnSelectedZombiesUpdated;

    private void Start()
    {
        threatManager = GameObjectSingleton<ZombieThreatManager>.Instance;
        threatManager.ThreatLevelChanged += OnThreatLevelChanged;

        updateSelection(threatManager.GetThreatIteration());

        Initialized = true;
        OnInitialized?.Invoke();
    }

    private void OnDestroy()
    {
        if (threatManager != null)
            threatManager.ThreatLevelChanged -= OnThreatLevelChanged;
    }

    private void OnThreatLevelChanged(int level)
    {
        if (updateSelection(threatManager.GetThreatIteration()))
            OnSelectedZombiesUpdated?.Invoke();
    }

    /// <summary>
    /// Adds the types for every iteration not yet handled, up to the given one; returns whether any
    /// were added.
    /// </summary>
    private bool updateSelection(int iteration)
    {
        if (iteration <= lastIteration)
            return false;

        newestZombieTypes.Clear();
        for (var i = lastIteration + 1; i <= iteration; i++)
        {
            var tier = tierForIteration(i);
            if (tier == null)
                continue;

            var candidates = new List<ZombieSpawn>();
            foreach (var spawn in tier.AvailableZombies ?? new ZombieSpawn[0])
            {
                if (spawn != null && spawn.ZombieType != null && !isSelected(spawn.ZombieType))
                    candidates.Add(spawn);
            }

            for (var n = 0; n < amountForIterations && candidates.Count > 0; n++)
            {
                var pick = candidates[UnityEngine.Random.Range(0, candidates.Count)];
                candidates.Remove(pick);
                selectedZombieTypes.Add(pick);
                newestZombieTypes.Add(pick);
            }
        }

        lastIteration = iteration;
        if (newestZombieTypes.Count == 0)
            return false;
        NewestIteration = iteration;
        return true;
    }

    private TieredAvailableZombies tierForIteration(int iteration)
    {
        TieredAvailableZombies best = null;
        var bestRequirement = int.MinValue;
        foreach (var entry in zombiesForTiers)
        {
            if (entry == null || entry.zombieTier == null || entry.requiredThreatIteration > iteration)
                continue;
            if (entry.requiredThreatIteration < bestRequirement)
                continue;
            best = entry.zombieTier;
            bestRequirement = entry.requiredThreatIteration;
        }

        return best;
    }

    private bool isSelected(ZombieType type)
    {
        foreach (var spawn in selectedZombieTypes)
        {
            if (spawn.ZombieType == type)
                return true;
        }

        return false;
    }
}
