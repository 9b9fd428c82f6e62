/*
 * Run modifier that sets the mission manager's additional mission count while active and resets it
 * to 0 on disable, overwriting the value rather than adding to it.
 */
using UnityEngine;

public class MissionNumberModifier : AbstractRunModifier
{
    [SerializeField]
    private MissionSelectionManager missionManager;

    [SerializeField]
    private int numberModifier;

    public override void ActivateModifier()
    {
        missionManager.AdditionalMissionNumber = numberModifier;
    }

    public override void DisableModifier()
    {
        missionManager.AdditionalMissionNumber = 0;
    }
}
