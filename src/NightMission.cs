/*
 * Holds a night mission as an asset: wave range, star rating, rewards, weight, XP share and
 * modifier pools. It also carries runtime state: assigned characters, days remaining and the
 * generated modifier list. RegenerateModifiers rebuilds that list from the permanent modifiers
 * plus random picks. ApplyModifiers and RevertModifiers then run every generated modifier and
 * toggle ModifiersEnabled.
 */
using PS.Games.CrateSystem.LootCrateType;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Nightmissions/Mission")]
public class NightMission : ScriptableObject
{
    /// <summary>
    /// This list lives on the asset instance, so assignments persist on it until replaced.
    /// </summary>
    List<CharacterBehaviour> assignedCharacters = new List<CharacterBehaviour>();

    public int MinWave => minWave;
    public int MaxWave => maxWave;

    public int Difficulty
    {
        get
        {
            int diff = 1;
            // Maps stars to a difficulty value. For example, 4 stars gives 9 and 10 stars gives
            // 35. Any star count outside 1 to 10 falls back to 1.
            switch (starDifficulty)
            {
                case 1: diff = 1; break;    //stars
                case 2: diff = 3; break;    //stars
                case 3: diff = 6; break;    //stars
                case 4: diff = 9; break;    //stars
                case 5: diff = 12; break;    //stars
                case 6: diff = 16; break;    //stars
                case 7: diff = 21; break;    //stars
                case 8: diff = 26; break;    //stars
                case 9: diff = 30; break;    //stars
                case 10: diff = 35; break;    //stars
                default: break;
            }
            return diff;
        }
    }
    public int StarDifficulty => starDifficulty;

    public string MissionName => Loca.Get(missionName);

    public Sprite Icon => icon;

    public WeightedRewardBundleDefinition[] PossibleRewardCombinations => possibleRewardCombinations;

    public int Weight => weight;

    public List<CharacterBehaviour> AssignedCharacters { get => assignedCharacters; set => assignedCharacters = value; }
    public int DaysRemaining { get; set; }
    public bool ModifiersEnabled { get; set; }
    public List<AbstractNightMissionModifier> PermanentModifiers => permanentModifiers;
    public List<AbstractNightMissionModifier> GeneratedModifiers { get; set; }
    public float PercentageXP { get => percentageXP; set => percentageXP = value; }

    [SerializeField] private Sprite icon;
    [SerializeField] private int maxWave;
    [SerializeField]
    [Header("Wave Details")]
    private int minWave;

    [SerializeField] private string missionName;
    [SerializeField] private float percentageXP;
    [SerializeField] private List<AbstractNightMissionModifier> permanentModifiers;
    [SerializeField] private List<ModifierGroup> possibleModifierGroups;
    [SerializeField] private WeightedRewardBundleDefinition[] possibleRewardCombinations;
    [SerializeField]
    [Header("Difficulty")]
    private int starDifficulty = 1;

    [SerializeField] private int weight;

    public void RegenerateModifiers()
    {
        // Regeneration also resets the mission's day count and its enabled flag.
        DaysRemaining = 0;
        ModifiersEnabled = false;

        if (GeneratedModifiers == null)
        {
            GeneratedModifiers = new List<AbstractNightMissionModifier>();
        }
        else
        {
            GeneratedModifiers.Clear();
        }

        // Permanent modifiers always come first, and they are added before the early returns for
        // empty groups.
        foreach (var constantModifier in permanentModifiers)
        {
            GeneratedModifiers.Add(constantModifier);
        }

        if (possibleModifierGroups == null)
        {
            return;
        }
        if (possibleModifierGroups.Count == 0)
        {
            return;
        }

        List<ModifierGroup> tmpPossibleMods = new List<ModifierGroup>();
        foreach (var possibleModifierGroup in possibleModifierGroups)
        {
            tmpPossibleMods.Add(possibleModifierGroup);
        }

        // Up to three extra modifiers are added. Each needs a coin flip under 0.5, and the first
        // failed flip ends the loop. So one extra has chance 1/2, two have 1/4 and three have 1/8.
        // These rolls use UnityEngine.Random, not the run's seeded generator.
        for (var i = 0; i < 3; i++)
        {
            if (Random.value < 0.5f && tmpPossibleMods.Count > 0)
            {
                var group = tmpPossibleMods[Random.Range(0, tmpPossibleMods.Count)];

                var modifierType = group.modifiers[Random.Range(0, group.modifiers.Count)];

                GeneratedModifiers.Add(modifierType);
                // Removing the chosen group means each group contributes at most one modifier.
                tmpPossibleMods.Remove(group);
            }
            else
            {
                break;
            }
        }
    }

    public void ApplyModifiers()
    {
        // GeneratedModifiers stays null until RegenerateModifiers has run, so this method needs
        // that call first. The same holds for RevertModifiers.
        foreach (AbstractNightMissionModifier mod in GeneratedModifiers)
        {
            mod.ApplyModifier();
        }
        ModifiersEnabled = true;
    }

    public void RevertModifiers()
    {
        foreach (AbstractNightMissionModifier mod in GeneratedModifiers)
        {
            mod.RevertModifier();
        }
        ModifiersEnabled = false;
    }

    [System.Serializable]
    class ModifierGroup
    {
        public List<AbstractNightMissionModifier> modifiers;
    }
}
