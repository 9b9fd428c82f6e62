/*
 * Adds numOfModsToAdd to the daily information's _internalGenerationMoreMods, and uses the same
 * number to fill the localized description's placeholder.
 */
using UnityEngine;
using Assets.Scripts.Daily;
using RogueArchitect.Save;

public class MoreModsMod : AbstractDailyGenModifier
{
    [SerializeField] private int numOfModsToAdd = 2;
    
    public override string Description => string.Format(Loca.Get(description), numOfModsToAdd);

    public override void InstantModifyDaily(DailyModeInformation d)
    {
        d._internalGenerationMoreMods += numOfModsToAdd;
    }
}
