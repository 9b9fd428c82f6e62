/*
 * ScriptableObject base for mission generators. It holds the serialized id, spawn chance,
 * localization keys, sprite, day limits, tier and optional availability checker that every
 * concrete generator shares; each generator only implements GenerateMission.
 */
using UnityEngine;
using Random = RandomNumberGeneration.Random;

public abstract class GenericEventMissionGenerator : ScriptableObject, IMissionGenerator
{
    [SerializeField]
    private string missionId;

    [SerializeField]
    protected float chanceForMission;

    [SerializeField]
    private string locaDescription;

    [SerializeField]
    private string locaName;

    public int MinDays;

    [SerializeField]
    protected Sprite missionSprite;

    public int NeededRemainingDays;

    [SerializeField]
    private int tier;

    [SerializeField]
    private AbstractAvailabilityChecker availabilityChecker;

    public string MissionId => missionId;

    public abstract IMission GenerateMission(Random randomGenerator, int day, float progress, IMission[] chosenMissions);

    public string Name => locaName;

    public string Description => locaDescription;

    public int Tier => tier;
    
    public AbstractAvailabilityChecker AvailabilityChecker
    {
        get => availabilityChecker;
        set => availabilityChecker = value;
    }

    /// <summary>
    /// True when no checker is assigned. The casts to UnityEngine.Object make the comparison use
    /// Unity's equality, so a destroyed checker asset also counts as missing.
    /// </summary>
    public bool IsAvailable => (UnityEngine.Object)availabilityChecker == (UnityEngine.Object)null || availabilityChecker.IsAvailable;
}
