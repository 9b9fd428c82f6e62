/*
 * Objective asset that counts kills among a set of zombies a room hands over. SetZombiesToTrack
 * drops earlier subscriptions, subscribes to each living zombie's damage event and sets the target
 * to their number. A damage event that leaves a zombie completely damaged records it once and
 * unsubscribes it. It advances the remembered counter only while the objective is active and
 * unfinished.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Objective to kill the zombies a factory room hands over; the target is their number.
/// </summary>
[CreateAssetMenu(menuName = "RA/Objectives/Factory Kill Objective")]
public class FactoryKillObjective : AbstractObjectiveDefinition
{
    private const string memoryKey = "factoryKills";

    private readonly List<IDamagable> trackedZombies = new List<IDamagable>();
    private readonly HashSet<IDamagable> killedZombies = new HashSet<IDamagable>();

    public override float TrackedProgress => memory == null ? 0 : memory.RememberLong(memoryKey);

    protected override void startImpl()
    {
        startScope(memoryKey);
    }

    public void SetZombiesToTrack(GameObject[] zombies)
    {
        untrack();
        foreach (var zombie in zombies)
        {
            IDamagable damagable = zombie != null ? zombie.GetComponent<IDamagable>() : null;
            // Null objects, objects without IDamagable and zombies already dead are skipped, so
            // Quantity counts only zombies that can still be killed.
            if (damagable == null || damagable.IsCompletelyDamaged)
            {
                continue;
            }
            trackedZombies.Add(damagable);
            damagable.ReceivedDamage += OnZombieDamaged;
        }
        Quantity = trackedZombies.Count;
        startScope(memoryKey);
        notifiyAboutProgress();
    }

    private void OnZombieDamaged(IDamagable zombie, Damage damage)
    {
        // The killed set keeps a zombie that is hit again after death from counting twice.
        if (!zombie.IsCompletelyDamaged || killedZombies.Contains(zombie))
        {
            return;
        }
        killedZombies.Add(zombie);
        zombie.ReceivedDamage -= OnZombieDamaged;

        if (!Active || Completed)
        {
            return;
        }
        // A fresh scope is started before the first advance when no progress has been recorded
        // yet.
        if (Progress == 0)
        {
            startScope(memoryKey);
        }
        advance(memoryKey);
    }

    protected override void cleanUpImpl()
    {
        untrack();
    }

    private void untrack()
    {
        // Clearing both collections lets the same asset be reused for the next room's zombies.
        foreach (var zombie in trackedZombies)
        {
            zombie.ReceivedDamage -= OnZombieDamaged;
        }
        trackedZombies.Clear();
        killedZombies.Clear();
    }
}
