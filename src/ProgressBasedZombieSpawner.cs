/*
 * Spawns pooled enemies in timed batches during a wave, choosing each one from a weighted prefab
 * list and capping how many are alive at once. A wave start resets the alive count and level.
 * StartSpawning then rebuilds the weighted lists and runs a coroutine that repeatedly calls
 * SpawnZombies and waits. StrengthenWave, driven by the game manager's night event, raises a bonus
 * that grows batch size, unlocks more progression entries and gives each batch a chance to draw
 * from the night list. Spawned enemies report back through their damage event, so the alive count
 * drops when they are fully damaged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MEC;
using UnityEngine;

public class ProgressBasedZombieSpawner : MonoBehaviour
{
    /// <summary>
    /// Non-null entries of spawnPoints, rebuilt on every SpawnZombies call.
    /// </summary>
    private readonly List<Transform> validSpawnPoints = new List<Transform>();
    /// <summary>
    /// Reused result buffer, so the list returned by SpawnZombies is overwritten by the next call.
    /// </summary>
    private readonly List<Transform> tmpSpawnList = new List<Transform>();
    /// <summary>
    /// Grows by 0.1 per StrengthenWave and is reset to zero at wave start; it also serves as the
    /// probability that a batch uses the night list.
    /// </summary>
    private float nightStrengthBonus;
    private int zombieLevel;

    [SerializeField] private int amount;

    private FinalWaveController finalWaveController;
    private RAGameManager gameManager;
    private TutorialManager tutorialManager;
    private bool isSpawning;
    [SerializeField] private int maxEnemies;
    [SerializeField] private float maxSpawnFrequency;
    [SerializeField] private float minSpawnFrequency;
    /// <summary>
    /// Enemies spawned here that are not yet completely damaged, compared against maxEnemies.
    /// </summary>
    private int spawnCount;
    [SerializeField] private Transform[] spawnPoints;
    /// <summary>
    /// Prefabs repeated by weight, so a uniform random index acts as a weighted pick.
    /// </summary>
    private StupidEnemy[] weightedZombieList;
    private StupidEnemy[] weightedNightZombieList;

    [SerializeField] private ZombieProgressions zombieProgression;
    [NonSerialized]
    [HideInInspector] public bool useNightAtDay;
    [SerializeField] private AvailableZombieManager availableZombies;
    [SerializeField] private bool noAutoStart;
    public float MinSpawnFrequency => minSpawnFrequency;
    public ZombieProgressions ZombieProgression { get => zombieProgression; set => zombieProgression = value; }
    public float SpawnFrequency { get; set; }

    public int Amount
    {
        get => amount;
        set => amount = value;
    }

    public Transform[] SpawnPoints
    {
        get => spawnPoints;
        set => spawnPoints = value;
    }

    public int MaxEnemies
    {
        get => maxEnemies;
        set => maxEnemies = value;
    }

    public AvailableZombieManager AvailableZombies
    {
        get => availableZombies;
        set => availableZombies = value;
    }

    public event Action<IDamagable> SpawnedDamagable;

    public bool DontSpawnForOneDay { get; set; }

    /// <summary>
    /// Rebuilds the lists right after raising the bonus so the threshold filter and the night list
    /// see the new value; the raised zombieLevel applies to enemies spawned afterwards.
    /// </summary>
    public void StrengthenWave()
    {
        nightStrengthBonus += 0.1f;
        adjustedWeightedListToCurrProgress();

        zombieLevel++;
    }

    public event Action<int> PreparationComplete;

    #region Spawning

    public List<Transform> SpawnZombies(int amount)
    {
        validSpawnPoints.Clear();
        foreach (var sp in spawnPoints)
            if (sp != null)
                validSpawnPoints.Add(sp);
        
        // Caps the batch to the free room under maxEnemies: with maxEnemies 50 and spawnCount 45,
        // a request of 10 becomes 5, and an overfull count gives 0.
        amount = Mathf.Clamp(amount, 0, Mathf.Max(0, maxEnemies - spawnCount));
        tmpSpawnList.Clear();
        var weightedList = weightedZombieList;
        var useNight = false;
        
        // With a bonus of 0.3, about three batches in ten use the night list; while the final wave
        // is active this roll never picks it.
        if(nightStrengthBonus > 0 && !finalWaveController.FinalWaveActivated && nightStrengthBonus >= UnityEngine.Random.Range(0f, 1f))
            useNight = true;

        if (useNight || useNightAtDay)
        {
            // Keeps the day list if no night list has been built yet.
            if (weightedNightZombieList != null)
                weightedList = weightedNightZombieList;
        }

        if (weightedList.Length == 0)
            return tmpSpawnList;
        
        for (var i = 0; i < amount; i++)
        {
            var target = weightedList[UnityEngine.Random.Range(0, weightedList.Length)];
            var spawnAt = validSpawnPoints[UnityEngine.Random.Range(0, validSpawnPoints.Count)];
            var spawn = GameObjectSingleton<DDPoolFactory>.Instance.Pool.RequestInstance(target.transform, out IDamagable damagable);
            
            // Offsets the position by up to 2 units inside a circle around the chosen point.
            spawn.SetPositionAndRotation(spawnAt.position + (Vector3) UnityEngine.Random.insideUnitCircle * 2f, Quaternion.identity);
            if (SpawnedDamagable != null && damagable != null)
                SpawnedDamagable.Invoke(damagable);
            
            spawnCount++;
            var e = damagable as IEnemy;
            var enemy = e as StupidEnemy;
            if (enemy != null)
            {
                enemy.Level = zombieLevel;
                enemy.RefreshStats();
            }
            
            // This handler lets spawnCount fall again once this enemy is finished.
            e.ReceivedDamage += InstanceOnReceivedDamage;
            tmpSpawnList.Add(spawn);
        }
        
        return tmpSpawnList;
    }
    
    /// <summary>
    /// Counts an enemy out only when it is completely damaged, unsubscribing so later hits on it
    /// change nothing.
    /// </summary>
    private void InstanceOnReceivedDamage(IDamagable damagable, Damage damage)
    {
        if (!damagable.IsCompletelyDamaged)
            return;
        
        damagable.ReceivedDamage -= InstanceOnReceivedDamage;
        spawnCount--;
    }

    /// <summary>
    /// Rebuilds the weighted lists from the current threat iteration. Only prefabs at level 1 or
    /// below pass, since maxLevelForMission is fixed at 1. The day list comes from the selected
    /// zombie types when a manager is set, else from progression entries whose required iteration
    /// fits under iteration plus night bonus. The night list is rebuilt only while a night bonus or
    /// useNightAtDay applies and otherwise keeps its last value; an active final wave replaces the
    /// day list.
    /// </summary>
    public void adjustedWeightedListToCurrProgress()
    {
        var maxLevelForMission = 1;
        var difficultyProgress = GameObjectSingleton<ZombieThreatManager>.Instance.GetThreatIteration();
        if (availableZombies != null)
        {
            weightedZombieList = AvailableZombies.SelectedZombieTypes
                .SelectMany(w => availablePrefabsForSpawn(difficultyProgress, w, maxLevelForMission))
                .ToArray();
        }
        else
        {
            // With threat iteration 2 and bonus 0.3, entries requiring up to 2.3 are kept.
            var threatIterativeDefinition = zombieProgression.ProgressionDefinition
                .Where(t => t.RequiredThreatIteration <= difficultyProgress + nightStrengthBonus)
                .ToArray();
            weightedZombieList = threatIterativeDefinition
                .SelectMany(w => w.WeightedZombies.SelectMany(wi => availablePrefabsForSpawn(difficultyProgress, wi, maxLevelForMission)))
                .ToArray();
        }

        if (nightStrengthBonus > 0 || useNightAtDay)
        {
            if (zombieProgression != null && zombieProgression.NightProgressionDefinition != null && zombieProgression.NightProgressionDefinition.Length > 0)
            {
                weightedNightZombieList = zombieProgression.NightProgressionDefinition
                    .SelectMany(w => w.WeightedZombies.SelectMany(wi => availablePrefabsForSpawn(difficultyProgress, wi, maxLevelForMission)))
                    .ToArray();
            }
        }

        if (finalWaveController.FinalWaveActivated && zombieProgression != null && zombieProgression.FinalWaveProgressionDefinition != null && zombieProgression.FinalWaveProgressionDefinition.Length > 0)
        {
            weightedZombieList = zombieProgression.FinalWaveProgressionDefinition
                .SelectMany(w => w.WeightedZombies.SelectMany(wi => availablePrefabsForSpawn(difficultyProgress, wi, maxLevelForMission)))
                .ToArray();
        }
    }

    /// <summary>
    /// Interpolates between min and max by threat level, with easier maps nearer maxSpawnFrequency:
    /// with min 2 and max 10, NORMAL gives 6 and INSANE 4.8. The result is a wait in seconds, so
    /// lower threat means longer gaps; a null mission or unknown level gives 0.
    /// </summary>
    private float spawnFrequencyForMission(IMapMission mission)
    {
        if (mission == null)
            return 0;

        switch (mission.MapSettings.threatLevel)
        {
            case MapThreatLevel.BABY:
                return Mathf.Lerp(minSpawnFrequency, maxSpawnFrequency, 1f);
            case MapThreatLevel.EASY:
                return Mathf.Lerp(minSpawnFrequency, maxSpawnFrequency, 0.75f);
            case MapThreatLevel.NORMAL:
                return Mathf.Lerp(minSpawnFrequency, maxSpawnFrequency, 0.5f);
            case MapThreatLevel.HARD:
                return Mathf.Lerp(minSpawnFrequency, maxSpawnFrequency, 0.40f);
            case MapThreatLevel.INSANE:
                return Mathf.Lerp(minSpawnFrequency, maxSpawnFrequency, 0.35f);
            default:
                return 0;
        }
    }

    /// <summary>
    /// Repeats each eligible leveled prefab spawnAmount times, which is how the weights reach the
    /// flat list.
    /// </summary>
    private IEnumerable<StupidEnemy> availablePrefabsForSpawn(float progress, ZombieSpawn zombieSpawn, int maxLevelForMission)
    {
        return zombieSpawn.ZombieType.LeveledPrefabs
            .Where(p => p.Level <= maxLevelForMission)
            .SelectMany(p => Enumerable.Repeat(p, spawnAmount(progress, zombieSpawn, p.Level)));
    }

    #endregion

    int spawnAmount(float progress, ZombieSpawn zombie, int level)
    {
        // The weight acts as a floor: weight 3 at progress 2 and level 1 gives 6, while progress 0
        // still gives 3.
        return Mathf.Max(zombie.SpawnWeight, (int) (zombie.SpawnWeight * progress * level));
    }
    
    

    /// <summary>
    /// Subscriptions are made only when a game manager exists, so without one nothing here starts
    /// spawning on its own.
    /// </summary>
    private void Start()
    {
        gameManager = RAGameManager.FindInstance();
        tutorialManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<TutorialManager>();
        finalWaveController = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<FinalWaveController>();
        
        if (gameManager == null)
            return;

        gameManager.WaveStarted += OnWaveStarted;
        gameManager.NightDifficultyIncrease += StrengthenWave;
    }

    private void OnDestroy()
    {
        Timing.KillCoroutines(spawnCoroutine);
        if (gameManager != null)
        {
            gameManager.WaveStarted -= OnWaveStarted;
        }
    }

    private void OnWaveStarted(int wave)
    {
        // Per-wave reset: the alive count, level and night bonus start over before any spawning.
        spawnCount = 0;
        //+1 because we want in the lobby, for example, level 1 zombies in a 0 threat level 
        zombieLevel = GameObjectSingleton<ZombieThreatManager>.Instance.ZombieThreatLevel + 1;
        nightStrengthBonus = 0f;

        // With noAutoStart set, StartSpawning is left to other callers.
        if (noAutoStart)
            return;
        
        StartSpawning(wave);
    }


    CoroutineHandle spawnCoroutine;
    public void StartSpawning(int wave)
    {
        // Skips exactly one start and clears the flag, so the next start spawns normally.
        if (DontSpawnForOneDay)
        {
            DontSpawnForOneDay = false;
            return;
        }
        
        isSpawning = true;
        // The lists must be built before the coroutine's first SpawnZombies call.
        adjustedWeightedListToCurrProgress();
        var mission = RAGameManager.FindInstance().MissionManager.SelectedMission as IMapMission;
        SpawnFrequency = spawnFrequencyForMission(mission);

        spawnCoroutine = Timing.RunCoroutine(frequencyBasedZombieSpawn());
        PreparationComplete?.Invoke(wave);
    }
    
    public void StopSpawning()
    {
        isSpawning = false;
        Timing.KillCoroutines(spawnCoroutine);
    }

    /// <summary>
    /// The difficulty modifier and mission threat are read once per run, while amount and
    /// nightStrengthBonus are read on each loop. A batch is ceil(amount × modifier) plus 10 ×
    /// bonus, clamped to 0..amount×7: amount 4, modifier 1.1 and bonus 0.2 give 5 + 2 = 7. The wait
    /// divides SpawnFrequency by the difficulty's frequency modifier, so a larger modifier spawns
    /// faster.
    /// </summary>
    private IEnumerator<float> frequencyBasedZombieSpawn()
    {
        var currentDifficulty = GameObjectSingleton<DifficultySelectionState>.Instance.CurrentDifficulty;
        var mission = RAGameManager.FindInstance().MissionManager.SelectedMission as IMapMission;
        var spawnAmountFactorModifier = currentDifficulty.SpawnAmountModifier;
        if (mission != null)
        {
            var threatForMission = calculateThreatForMission(mission);
            spawnAmountFactorModifier += threatForMission;
        }
        while (isSpawning)
        {
            var amountToSpawn = (int) Mathf.Clamp(Mathf.CeilToInt(amount * spawnAmountFactorModifier) + 10 * nightStrengthBonus, 0f, amount * 7);
            SpawnZombies(amountToSpawn);
            yield return Timing.WaitForSeconds(SpawnFrequency / currentDifficulty.SpawnFrequencyModifier);
        }
    }

    private float calculateThreatForMission(IMapMission mission)
    {
        // An active tutorial outside the BusBreakdown state lowers the amount factor by 0.5,
        // whatever the map threat.
        if (tutorialManager.Active && tutorialManager.currentState != TutorialState.BusBreakdown)
            return -0.5f;
        switch (mission.MapSettings.threatLevel)
        {
            case MapThreatLevel.BABY:
                return -0.1f;
            case MapThreatLevel.EASY:
                return 0f;
            case MapThreatLevel.NORMAL:
                return 0.1f;
            case MapThreatLevel.HARD:
                return 0.2f;
            case MapThreatLevel.INSANE:
                return 0.3f;
            default:
                return 0;
        }
    }
}
