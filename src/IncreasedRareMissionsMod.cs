/*
 * Raises rare mission odds by writing the configured increase into MapMissionGenerator's static
 * RareChanceOverride on activation, and writing -1 back on disable.
 */
using UnityEngine;
using Assets.Scripts.Daily;


public class IncreasedRareMissionsMod : AbstractDailyGameModifier
{
    [SerializeField] private float increase = 1.0f;
    
    public override void ActivateModifier()
    {
        MapMissionGenerator.RareChanceOverride = increase;
    }

    public override void DisableModifier()
    {
        MapMissionGenerator.RareChanceOverride = -1;
    }
}
