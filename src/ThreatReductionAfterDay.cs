/*
 * When its trigger fires after the bus exits, adds threatAmount to the zombie threat level;
 * saveString gives the persisting base class the key "threatRoomDays".
 */
using UnityEngine;

public sealed class ThreatReductionAfterDay : AbstractPersistingDayRangeTriggeredRoom
{
    [SerializeField] private int threatAmount;

    protected override string saveString
    {
        get { return "threatRoomDays"; }
    }

    protected override void AfterBusExit()
    {
        CheckTrigger();
    }

    protected override void DoTrigger()
    {
        GameObjectSingleton<ZombieThreatManager>.Instance.ZombieThreatLevel += threatAmount;
    }
}
