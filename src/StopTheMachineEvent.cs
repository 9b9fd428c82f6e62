/*
 * Factory room event in which shutting down the tile's machine console triggers a boss. LoadRoom
 * subscribes to the console, raises the alarm and sets up zombie spawns. Each shutdown schedules
 * the boss after bossSpawnDelay seconds through a DOTween delayed call. UnloadRoom kills the
 * pending call and detaches from the console.
 */
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(menuName = "Tile MapGen/Factory Room/Stop The Machine Event")]
public class StopTheMachineEvent : AbstractZombieFactoryEvent
{
    [Header("Boss Settings")]
    [SerializeField] private float bossSpawnDelay;
    [SerializeField] private GenericSpawnEvent bossEvent;

    private Tween spawnDelayTween;
    
    private FactoryMachineShutdown shutdownConsole;

    public override void LoadRoom()
    {
        shutdownConsole = TileInstance.GetComponentInChildren<FactoryMachineShutdown>();
        shutdownConsole.OnMachineShutdown += MachineShutdown;
        StartAlarm();
        SetupZombieSpawns();
    }

    public override void UnloadRoom()
    {
        // Killing the tween stops a delayed boss spawn from firing after the room is gone.
        spawnDelayTween?.Kill();
        DoUnsubscribing();
        DoCleanUp();
    }

    public override void DoUnsubscribing()
    {
        if (shutdownConsole != null)
        {
            shutdownConsole.OnMachineShutdown -= MachineShutdown;
        }
    }
    
    
    void SpawnBoss()
    {
        // Forces the boss to appear at the first of the spawners set up by SetupZombieSpawns.
        bossEvent.ForcedSpawner = spawners[0];
        bossEvent.StartEvent();
    }
    
    
    void MachineShutdown()
    {
        // Each shutdown replaces the stored tween with a new delayed call.
        spawnDelayTween = DOVirtual.DelayedCall(bossSpawnDelay, SpawnBoss);
    }
}
