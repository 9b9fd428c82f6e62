/*
 * Gates passage between factory rooms on the final-wave controller's shared key. Opening can start
 * only while a key is held and no other door is mid-unlock. Finishing spends the key, hides the
 * visible team and moves play to the next room. The unlocking flag records whether this door holds
 * the controller's DoorBeingUnlocked claim, so only the holder releases it on finish, quit or
 * death.
 */
using __RAScripts.__HelperScripts;
using UnityEngine;

/// <summary>
/// The door out of a factory room: it opens only with the room's key; once opened, the squad goes
/// through into the next room, or out of the factory through the final door.
/// </summary>
public class FactoryDoor : ProgressLootable, IFactoryHidableMachine
{
    [SerializeField] private Transform nextRoomSpawnPoint;

    private bool unlocking;

    public bool IsFinalDoor { get; set; }

    public bool IsOpened { get; private set; }

    private FinalWaveController controller => GameObjectSingleton<FinalWaveController>.Instance;

    /// <summary>
    /// Example: while door A is being unlocked the shared flag is set, so door B reports false,
    /// while A, whose own unlocking is true, still reports true.
    /// </summary>
    public bool CanBeOpened => !IsOpened && controller.HasADoorKey && (!controller.DoorBeingUnlocked || unlocking);

    public override void Loot(LootSack looter)
    {
        // Without a usable key, and unless OpenCommand is set, the click only shows the locked
        // tooltip for two seconds and the base loot is skipped.
        if (!CanBeOpened && !OpenCommand)
        {
            var bubble = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<MouseTooltipBubble>();
            if (bubble != null)
            {
                bubble.ShowWorldSpaceTooltipAtMouse(Loca.Get("interface/factory_door_locked"), 2f);
            }
            return;
        }
        base.Loot(looter);
    }

    protected override void onStartUnlocking(CharacterBehaviour character)
    {
        if (currentLooter != character)
        {
            assignLooter(character);
        }
        unlocking = true;
        controller.DoorBeingUnlocked = true;
    }

    protected override void HandlingQuittetByImpl(CharacterBehaviour characterResponsibleFor)
    {
        stopUnlocking();
    }

    protected override void CharacterDiedImpl()
    {
        stopUnlocking();
    }

    private void stopUnlocking()
    {
        if (unlocking)
        {
            unlocking = false;
            controller.DoorBeingUnlocked = false;
        }
    }

    protected override void onFinishedLooting()
    {
        // Marking the door opened first makes CanBeOpened false from now on, and the key is spent
        // so the next door needs a new one.
        IsOpened = true;
        stopUnlocking();
        FinalWaveController finalWave = controller;
        finalWave.HasADoorKey = false;

        foreach (var survivor in GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam)
        {
            // Only visible survivors are hidden and added, so HiddenCharacters gets just those
            // this door took out of sight.
            if (survivor != null && survivor.IsVisible)
            {
                survivor.Hide();
                finalWave.HiddenCharacters.Add(survivor);
            }
        }

        // Falls back to the door's own position when no spawn point is assigned.
        Vector3 spawnPoint = nextRoomSpawnPoint != null ? nextRoomSpawnPoint.position : transform.position;
        finalWave.ProgressToNextRoom(spawnPoint);
        if (IsFinalDoor)
        {
            finalWave.StartFinishSequence(this);
        }
    }
}
