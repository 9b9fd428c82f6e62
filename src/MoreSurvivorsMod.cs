/*
 * Adds extra survivors at daily generation and matching starting food when the game starts.
 * InstantModifyDaily caches the count from getExtraThingCount into cachedNumberOfThings, and
 * ActivateModifier reuses that cached value, so InstantModifyDaily has to run first.
 */
using UnityEngine;
using Assets.Scripts.Daily;
using RogueArchitect.Save;
using RogueArchitect.Runs;

public class MoreSurvivorsMod : AbstractExtraStartingThingsDailyMod, 
    IDailyGameModifier,
    IDailyModifier,
    IRunModifier
{
    [SerializeField] private int startingfoodPerSurvivor = 1;
    public override void InstantModifyDaily(DailyModeInformation d)
    {
        getExtraThingCount(); // cache it here
        d._internalGenerationMoreSurvivors += cachedNumberOfThings;
    }

    public void ActivateModifier()
    {
        // Example: startingfoodPerSurvivor 1 and three extra survivors add 3 food.
        GameBalance.Instance.FoodBalance.AddAmount(startingfoodPerSurvivor * cachedNumberOfThings);
    }

    public void DisableModifier()
    {
    }

    public ModifierScope Scope => ModifierScope.Game;
    public bool NeedsReset => false;
}
