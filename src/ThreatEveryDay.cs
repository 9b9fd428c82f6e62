/*
 * Sets the zombie threat manager's interval to 1 and its value increase to threatValueIncrease
 * while active. The manager's previous values are saved on activation and written back on disable.
 */
using UnityEngine;
using Assets.Scripts.Daily;

public class ThreatEveryDay : AbstractDailyGameModifier
{
    private ZombieThreatManager threatManager;
    private int oldIntervall;
    private int oldValueIncrease;
    [SerializeField] private int threatValueIncrease;

    
    public override string Description => string.Format(Loca.Get(description), threatValueIncrease);

    public override void ActivateModifier()
    {
        threatManager = GameObjectSingleton<ZombieThreatManager>.Instance;
        // The old values must be read before they are overwritten below. Disable restores them, so
        // it depends on Activate having run first.
        oldIntervall = threatManager.ZombieThreatIntervall;
        oldValueIncrease = threatManager.ZombieThreatValueIncrease;
        
        threatManager.ZombieThreatIntervall = 1;
        threatManager.ZombieThreatValueIncrease = threatValueIncrease;

    }

    public override void DisableModifier()
    {
        threatManager.ZombieThreatIntervall = oldIntervall;
        threatManager.ZombieThreatValueIncrease = oldValueIncrease;
    }

}
