/*
 * A lootable sign that activates the extra mission configured on it once looting finishes, and
 * assigns the unlocking character as its looter.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class LootableSign : ProgressLootable
{
    [SerializeField] private MapMissionGenerator extraMission;

    private ExtraMissionManager extraMissionManager;

    public MapMissionGenerator ExtraMission { get => extraMission; set => extraMission = value; }

    protected override void onFinishedLooting()
    {
        // The manager is looked up at the moment of completion, not cached earlier.
        extraMissionManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<ExtraMissionManager>();
        // ExtraMission must be set, since its MissionId is read here.
        extraMissionManager.ActivateExtramission(ExtraMission.MissionId);
    }

    protected override void onStartUnlocking(CharacterBehaviour character)
    {
        assignLooter(character);
    }
}
