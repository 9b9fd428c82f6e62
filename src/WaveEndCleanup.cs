/*
 * Tears down a finished wave in the Game scene: it records character deaths, then builds one cache
 * of every MonoBehaviour in that scene. Passes over that cache return enemies and currency loot to
 * the pool, stop zombie spawners and destroy mines. Each pass goes through processMono, which
 * drops handled entries from the shared cache so later passes skip them. The cache is filled only
 * inside CleanupEnemiesAndItems, so the passes must run after it, and a garbage collection is
 * queued one frame later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class WaveEndCleanup
{
    /// <summary>
    /// Snapshot of Game-scene MonoBehaviours, rebuilt on every cleanup and shrunk by each pass.
    /// </summary>
    private List<MonoBehaviour> cachedMonos;

    public void SecureLiveGame(float delayVisuals = 0)
    {
        // Deaths are flagged at once, even when the cleanup itself is delayed.
        FlagDeadCharacters();

        CleanupEnemiesAndItems(delayVisuals);
    }

    public void CleanupEnemiesAndItems(float delayVisuals = 0, List<Type> except = null)
    {
        // A non-zero delay runs the same steps later through a DOTween delayed call that ignores
        // time scale, so it still fires while the game is paused or slowed.
        if (delayVisuals != 0)
        {
            DOVirtual.DelayedCall(delayVisuals, () =>
            {
                // FindObjectsOfTypeAll also returns inactive objects and assets; the filter keeps
                // only objects in the loaded scene named Game, so prefabs are left alone.
                cachedMonos = Resources.FindObjectsOfTypeAll<MonoBehaviour>()
                    .Where(m =>
                    {
                        var go = m.gameObject;
                        if (m != null && go != null && go.scene.isLoaded)
                        {
                            return go.scene.name.Equals("Game");
                        }

                        return false;
                    })
                    .ToList();

                KillEnemies();
                RemoveCurrencyItems(except);
                DeactivateSpawner();
                ClearMines();

                // Collection waits one frame's delta time, so it runs after this frame's deferred
                // Destroy calls have been carried out.
                DOVirtual.DelayedCall(Time.deltaTime, () => { System.GC.Collect();});
            }, true);
        }
        else
        {
            cachedMonos = Resources.FindObjectsOfTypeAll<MonoBehaviour>()
                    .Where(m =>
                    {
                        var go = m.gameObject;
                        if (m != null && go != null && go.scene.isLoaded)
                        {
                            return go.scene.name.Equals("Game");
                        }

                        return false;
                    })
                    .ToList();

            KillEnemies();
            RemoveCurrencyItems(except);
            DeactivateSpawner();
            ClearMines();

            DOVirtual.DelayedCall(Time.deltaTime, () =>
            {
                System.GC.Collect();
            }, true);
        }
    }

    private void processMono(Action<MonoBehaviour, List<MonoBehaviour>> monoProcessor)
    {
        // Removing from cachedMonos inside the foreach would throw InvalidOperationException, so
        // processors collect entries here and they are removed after the loop.
        var removeList = new List<MonoBehaviour>();
        foreach (var mono in cachedMonos)
        {
            monoProcessor(mono, removeList);
        }

        // Remove after the whole loop
        foreach (var mono in removeList)
        {
            cachedMonos.Remove(mono);
        }
    }

    /// <summary>
    /// When the wave ends we also want to record the death of any character that died this wave.
    /// </summary>
    public void FlagDeadCharacters()
    {
        RunState runState = RunStateFactory.Instance;
        if (runState == null)
        {
            return;
        }

        Character[] characters = runState.Characters;
        if (characters == null)
        {
            return;
        }

        foreach (Character character in characters)
        {
            // If the character is dead and we haven't recorded a death day yet, then set it.
            if (character.Stats.IsDead && character.Stats.DayDied == -1)
            {
                // A DayDied of -1 means not yet recorded, so a death stamped on an earlier day
                // keeps that day.
                character.Stats.DayDied = runState.CurrentDay;
            }
        }
    }

    private void KillEnemies()
    {
        processMono((m, k) =>
        {
            if (!(m is IEnemy)) return;

            // Return everything to the pool!
            GameObjectSingleton<DDPoolFactory>.Instance.Pool.ReturnInstance(m.transform);
            k.Add(m);
        });

        var killObserver = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<KillObserver>();
        if (killObserver != null)
        {
            // Clears the observer's registrations once all cached enemies are back in the pool.
            killObserver.DeregisterAll();
        }
    }

    private void DeactivateSpawner()
    {
        // FindObjectsOfType finds only active spawners; the cache pass below also reaches inactive
        // ones in the Game scene.
        var spawners = UnityEngine.Object.FindObjectsOfType<ProgressBasedZombieSpawner>();

        foreach (var spawner in spawners)
        {
            spawner.StopSpawning();
        }

        processMono((m, k) =>
        {
            if (!(m is ProgressBasedZombieSpawner spawner)) return;
            spawner.StopSpawning();
            k.Remove(m);
        });
    }

    private void ClearMines()
    {
        processMono((m, k) =>
        {
            if (!(m is Mine)) return;
            UnityEngine.GameObject.Destroy(m.gameObject);
            k.Add(m);
        });
    }

    private void RemoveCurrencyItems(List<Type> except)
    {
        processMono((m, k) =>
        {
            if (!(m is AbstractCurrencyLoot loot)) return;

            if (except != null)
            {
                // Loot whose exact runtime type is in except is kept; subclasses of a listed type
                // are still removed.
                if (!IsNotType(loot, except)) return;
            }
            // Return everything to the pool!
            GameObjectSingleton<DDPoolFactory>.Instance.Pool.ReturnInstance(m.transform);
            k.Add(m);
        });
    }

    bool IsNotType(AbstractCurrencyLoot loot, List<Type> types)
    {
        var lType = loot.GetType();
        foreach (var type in types)
        {
            // Exact type equality, not assignability.
            if (lType == type) return false;
        }

        return true;
    }
}
