using System;
using System.Collections.Generic;
using System.Linq;
using PS.Games.CrateSystem.LootCrateType;
using UnityEngine;

/// <summary>
/// Offers night missions after each won wave, lets the player assign survivors to the selected one
/// and sends them away. The sent survivors are away for the mission's days; when they return the
/// mission succeeds with a chance given by their levels against its difficulty, and on success
/// they gain experience and bring back one of its reward bundles.
/// </summary>
public class NightMissionSender : MonoBehaviour
{
    [SerializeField]
    private NightMission[] possibleMissions;

    [SerializeField]
    private int offeredMissionCount = 3;

    [SerializeField]
    private int defaultDaysDuration = 1;

    private readonly List<NightMission> offeredMissions = new List<NightMission>();
    private readonly List<NightMission> runningMissions = new List<NightMission>();
    private readonly Dictionary<NightMission, float> sentProbabilities = new Dictionary<NightMission, float>();

    private RAGameManager gameManager;

    /// <summary>
    /// The outcome of the mission that returned last; modifiers read it while they are reverted.
    /// </summary>
    public bool sucess;

    public NightMission SelectedMission { get; private set; }

    public IEnumerable<NightMission> OfferedMissions => offeredMissions;

    public IEnumerable<NightMission> RunningMissions => runningMissions;

    public event Action OffersChanged;

    public event Action<NightMission> SelectedMissionChanged;

    /// <summary>
    /// Living team survivors that are neither away nor assigned to the selected mission.
    /// </summary>
    public IEnumerable<CharacterBehaviour> AvailableCharacters
    {
        get
        {
            var busy = runningMissions.SelectMany(m => m.AssignedCharacters);
            if (SelectedMission != null)
                busy = busy.Concat(SelectedMission.AssignedCharacters);
            var busyCharacters = new HashSet<CharacterBehaviour>(busy);
            return GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam
                .Where(c => c != null && !busyCharacters.Contains(c))
                .ToArray();
        }
    }

    /// <summary>
    /// The assigned survivors' summed levels (a new survivor counts 1) against the mission's
    /// difficulty, at most 1.
    /// </summary>
    public float SuccessProbability => SelectedMission == null ? 0f : successProbability(SelectedMission);

    public bool CanSendSelectedMission => SelectedMission != null
                                          && !runningMissions.Contains(SelectedMission)
                                          && SelectedMission.AssignedCharacters.Count > 0
                                          && SelectedMission.GeneratedModifiers != null
                                          && SelectedMission.GeneratedModifiers.All(m => m.CanStartMission);

    private void Start()
    {
        gameManager = RAGameManager.FindInstance();
        if (gameManager != null)
        {
            gameManager.WaveWon += OnWaveWon;
            GenerateOffers(gameManager.WaveInfo.WaveNumber + 1);
        }
    }

    private void OnDestroy()
    {
        if (gameManager != null)
            gameManager.WaveWon -= OnWaveWon;
    }

    private void OnWaveWon(int wave)
    {
        foreach (var mission in runningMissions.ToArray())
        {
            mission.DaysRemaining--;
            if (mission.DaysRemaining <= 0)
                returnFromMission(mission);
        }
        GenerateOffers(wave + 1);
    }

    /// <summary>
    /// Draws up to offeredMissionCount missions whose wave range holds the wave, weighted by their
    /// weight, each with freshly rolled modifiers.
    /// </summary>
    public void GenerateOffers(int wave)
    {
        clearSelection();
        offeredMissions.Clear();

        var candidates = (possibleMissions ?? new NightMission[0])
            .Where(m => m != null && m.MinWave <= wave && wave <= m.MaxWave && !runningMissions.Contains(m))
            .ToList();

        while (offeredMissions.Count < offeredMissionCount && candidates.Count > 0)
        {
            var mission = drawWeighted(candidates);
            candidates.Remove(mission);
            mission.AssignedCharacters = new List<CharacterBehaviour>();
            mission.RegenerateModifiers();
            offeredMissions.Add(mission);
        }

        SelectedMissionChanged?.Invoke(null);
        OffersChanged?.Invoke();
    }

    public void SelectMission(NightMission mission)
    {
        if (SelectedMission == mission)
            return;
        clearSelection();
        SelectedMission = mission;
        SelectedMissionChanged?.Invoke(SelectedMission);
    }

    public void AddCharacter(CharacterBehaviour character)
    {
        if (SelectedMission == null || SelectedMission.AssignedCharacters.Contains(character))
            return;
        if (!AvailableCharacters.Contains(character))
            return;
        SelectedMission.AssignedCharacters.Add(character);
    }

    public void RemoveCharacter(CharacterBehaviour character)
    {
        if (SelectedMission == null || runningMissions.Contains(SelectedMission))
            return;
        SelectedMission.AssignedCharacters.Remove(character);
    }

    /// <summary>
    /// Applies the modifiers, which may set the duration, and sends the assigned survivors away.
    /// </summary>
    public bool SendSelectedMission()
    {
        if (!CanSendSelectedMission)
            return false;

        var mission = SelectedMission;
        sentProbabilities[mission] = successProbability(mission);
        mission.DaysRemaining = 0;
        mission.ApplyModifiers();
        if (mission.DaysRemaining <= 0)
            mission.DaysRemaining = defaultDaysDuration;

        foreach (var character in mission.AssignedCharacters)
        {
            character.Hide();
        }

        offeredMissions.Remove(mission);
        runningMissions.Add(mission);
        SelectedMission = null;
        SelectedMissionChanged?.Invoke(null);
        OffersChanged?.Invoke();
        return true;
    }

    private void returnFromMission(NightMission mission)
    {
        sentProbabilities.TryGetValue(mission, out var probability);
        sentProbabilities.Remove(mission);
        sucess = UnityEngine.Random.value < probability;

        foreach (var character in mission.AssignedCharacters.Where(c => c != null))
        {
            character.transform.position = transform.position;
            character.Show();
        }

        // The modifiers read the returning mission as the selected one.
        var previousSelection = SelectedMission;
        SelectedMission = mission;
        mission.RevertModifiers();
        SelectedMission = previousSelection;

        if (sucess)
        {
            foreach (var character in mission.AssignedCharacters.Where(c => c != null && !c.IsCompletelyDamaged))
            {
                var experience = Mathf.RoundToInt(character.Character.Stats.RequiredExperienceForNextLevel * mission.PercentageXP);
                if (experience > 0)
                    character.Rank.RewardXP(experience);
            }
            drawReward(mission)?.Redeem();
        }

        runningMissions.Remove(mission);
        mission.AssignedCharacters = new List<CharacterBehaviour>();
    }

    private float successProbability(NightMission mission)
    {
        var levels = mission.AssignedCharacters.Where(c => c != null).Sum(c => c.Character.Stats.Level + 1);
        return Mathf.Clamp01((float)levels / Mathf.Max(1, mission.Difficulty));
    }

    private void clearSelection()
    {
        if (SelectedMission != null && !runningMissions.Contains(SelectedMission))
            SelectedMission.AssignedCharacters.Clear();
        SelectedMission = null;
    }

    /// <summary>
    /// One of the mission's reward bundles, each as likely as its weight; null when it has none.
    /// </summary>
    private static RewardBundle drawReward(NightMission mission)
    {
        var rewards = (mission.PossibleRewardCombinations ?? new WeightedRewardBundleDefinition[0])
            .Where(r => r != null && r.Weight > 0 && r.BundleDefinition != null)
            .ToArray();
        var roll = UnityEngine.Random.Range(0, rewards.Sum(r => r.Weight));
        foreach (var reward in rewards)
        {
            roll -= reward.Weight;
            if (roll < 0)
                return RewardBundle.CreateFromDefintion(reward.BundleDefinition);
        }
        return null;
    }

    private static NightMission drawWeighted(List<NightMission> candidates)
    {
        var totalWeight = candidates.Sum(m => Mathf.Max(0, m.Weight));
        if (totalWeight <= 0)
            return candidates[UnityEngine.Random.Range(0, candidates.Count)];

        var roll = UnityEngine.Random.Range(0, totalWeight);
        foreach (var mission in candidates)
        {
            roll -= Mathf.Max(0, mission.Weight);
            if (roll < 0)
                return mission;
        }
        return candidates[candidates.Count - 1];
    }
}
