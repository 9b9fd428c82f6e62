/*
 * Adds the configured economy amount to GameBalance once on activation. descriptionAmount only
 * fills the description text and does not change what is added.
 */
using UnityEngine;
using Assets.Scripts.Daily;

public class StartingResources : AbstractDailyGameModifier
{
    [SerializeField] private GameBalance.GameEconomyAmount economyAmount;
    [SerializeField] private int descriptionAmount;

    public override string Description => string.Format(Loca.Get(description), descriptionAmount);

    public override void ActivateModifier()
    {
        GameBalance.Instance.AddAmount(economyAmount);
    }

    public override void DisableModifier()
    {
    }
}
