using System;
using System.Collections.Generic;
using Random = RandomNumberGeneration.Random;

/// <summary>
/// Everything that makes up the run in progress: its seed and random generators, the day, the
/// survivors, the balances and the chosen difficulty and specialization. RunStateFactory holds the
/// current one; RunPersistencyManager saves and loads it (its public properties).
/// </summary>
public class RunState
{
    private const int powerSeedOffset = 224737;
    private const int itemSeedOffset = 350377;
    private const int daySeedStep = 7919;

    public int Seed { get; set; }

    public int CurrentDay { get; set; }

    public Character[] Characters { get; set; }

    public bool DistributedFood { get; set; }

    /// <summary>
    /// Whether the next mission choice offers event missions (set by a found map piece).
    /// </summary>
    public bool HasEventChoice { get; set; }

    public int FoodAmount { get; set; }
    public int Parts { get; set; }
    public int Tools { get; set; }
    public int ThreatLevel { get; set; }
    public int FoundMapPieces { get; set; }
    public int RocketStage { get; set; }

    public string DifficultyId { get; set; }
    public string SpecializationId { get; set; }

    [NonSerialized]
    private Random randomGeneratorForRun;
    [NonSerialized]
    private WeaponGeneratorState randomWeaponGenerator;
    [NonSerialized]
    private Random randomPowerGenerator;
    [NonSerialized]
    private Random randomItemGenerator;

    /// <summary>
    /// Seeded with the run seed, so Seed plus an offset gives each system its own stable sequence.
    /// </summary>
    public Random RandomGeneratorForRun => randomGeneratorForRun;
    public WeaponGeneratorState RandomWeaponGenerator => randomWeaponGenerator;
    public Random RandomPowerGenerator => randomPowerGenerator;
    public Random RandomItemGenerator => randomItemGenerator;

    public RunState() : this(new Random().Seed)
    {
    }

    public RunState(int seed)
    {
        Seed = seed;
        PropagateRandomGenStates();
    }

    public void AddCharacter(Character character)
    {
        if (character == null)
        {
            return;
        }
        var characters = new List<Character>();
        if (Characters != null)
        {
            characters.AddRange(Characters);
        }
        if (characters.Contains(character))
        {
            return;
        }
        characters.Add(character);
        Characters = characters.ToArray();
    }

    public void SetDifficulty(Difficulty difficulty)
    {
        DifficultyId = difficulty != null ? difficulty.DifficultyId : null;
    }

    public void SetRunSpecialization(RunSpecialization specialization)
    {
        SpecializationId = specialization != null ? specialization.SpecializationId : null;
    }

    /// <summary>
    /// Rebuilds the generators from the seed (after loading or a seed change). The item and power
    /// generators also follow the day, so a continued run rolls the same loot for the same day;
    /// weapons follow the selected mission's seed.
    /// </summary>
    public void PropagateRandomGenStates()
    {
        randomGeneratorForRun = new Random(Seed);
        int daySeed = unchecked(Seed + CurrentDay * daySeedStep);
        randomWeaponGenerator?.Cleanup();
        randomWeaponGenerator = new WeaponGeneratorState();
        randomPowerGenerator = new Random(unchecked(daySeed + powerSeedOffset));
        randomItemGenerator = new Random(unchecked(daySeed + itemSeedOffset));
    }

    /// <summary>
    /// Replaces the run seed (e.g. with the daily challenge's seed) and restarts the generators.
    /// </summary>
    public void __DebugChangeSeed(int seed)
    {
        Seed = seed;
        PropagateRandomGenStates();
    }
}
