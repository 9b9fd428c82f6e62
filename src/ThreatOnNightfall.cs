/*
 * Raises the zombie threat level by amount each time the game manager's DangerTimeStarted event
 * fires while the modifier is active.
 */
using UnityEngine;
using Assets.Scripts.Daily;

public class ThreatOnNightfall : AbstractDailyGameModifier
{
    [SerializeField] private int amount = 1;

    private RAGameManager gameManager;
    private ZombieThreatManager threatManager;
    
    public override void ActivateModifier()
    {
        gameManager = RAGameManager.FindInstance();
        threatManager = GameObjectSingleton<ZombieThreatManager>.Instance;
        gameManager.DangerTimeStarted += ThreatIncrease;
    }

    private void ThreatIncrease()
    {
        // With amount 1, three danger phases add 3 to the level.
        threatManager.ZombieThreatLevel += amount;
    }

    public override void DisableModifier()
    {
        gameManager.DangerTimeStarted -= ThreatIncrease;
    }


    public override string Description => string.Format(Loca.Get(description), amount);
}
