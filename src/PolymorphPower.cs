/*
 * Turns enemies of chosen rarities into replacement prefabs, one after another. Start collects the
 * zombie types of every tier. TriggerPolymorph walks all live enemies and schedules
 * PolymorphZombie for each match, spaced by POLYMORPH_DELAY. PolymorphZombie plays an effect, then
 * removes the enemy and spawns the replacement where it stood.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class PolymorphPower : MonoBehaviour
{
    /// <summary>
    /// Gap between successive polymorphs, so three matches start at 0, 0.05 and 0.1 seconds.
    /// </summary>
    private const float POLYMORPH_DELAY = 0.05f;

    [SerializeField]
    private GameObject replacementZombie;
    
    [SerializeField]
    private Transform particlePrefab;
    
    [SerializeField]
    private VariableSound sound;
    [SerializeField]
    private Rarity targetRarity;
    [SerializeField]
    private ZombieType dogType;
    [SerializeField]
    private GameObject replacementRat;
    [SerializeField]
    private Rarity upgradeTargetRarity;
    
    private List<ZombieType> zombieTypesToPolymorph;
    private AvailableZombieManager availableZombieManager;
    private SoundSpawner soundSpawner;
    [SerializeField]
    private bool isupgraded = false;

    public void SetUpgrade(bool val)
    {
        isupgraded = val;
    }

    private void Start()
    {
        soundSpawner = GameObjectSingleton<SoundSpawner>.Instance;
        availableZombieManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<AvailableZombieManager>();
        // Flattens every tier's available zombies into one list of types; only enemies whose type
        // is in it can take the first branch.
        zombieTypesToPolymorph = availableZombieManager.ZombiesForTiers.SelectMany(t => t.zombieTier.AvailableZombies).Select(t => t.ZombieType).ToList();
    }

    public void TriggerPolymorph()
    {
        var allZombies = GameObjectSingleton<KillObserver>.Instance.AllStupidEnemies;
        var delay = 0f;
        foreach (var zombie in allZombies)
        {
            if (zombieTypesToPolymorph.Contains(zombie.TypeStats) && zombie.TypeStats.Rarity == targetRarity)
            {
                // Passing false for ignoreTimeScale makes the spacing follow the game's time
                // scale.
                DOVirtual.DelayedCall(delay, () => PolymorphZombie(zombie, replacementZombie), false);
                delay += POLYMORPH_DELAY;
            }
            else if (isupgraded &&  zombie.TypeStats.Rarity == upgradeTargetRarity)
            {
                // Reached only when the first test fails, so an enemy matching both tests becomes
                // replacementZombie, not replacementRat.
                DOVirtual.DelayedCall(delay, () => PolymorphZombie(zombie, replacementRat), false);
                delay += POLYMORPH_DELAY;
            }
        }
    }

    private void PolymorphZombie(StupidEnemy zombie, GameObject replacement)
    {
        if (zombie == null || zombie.IsCompletelyDamaged)
        {
            return;
        }
        
        // Captured once so the effect and the later replacement both appear where the enemy stood
        // at this moment.
        var spawnPoint = zombie.Position;
        var pool = GameObjectSingleton<DDPoolFactory>.Instance.Pool;
        pool.RequestInstance(particlePrefab, (trans) => trans.position = spawnPoint);
        soundSpawner.PlaySound(sound, spawnPoint);
        
        DOVirtual.DelayedCall(0.15f, () =>
        {
            // Checked again because the enemy may die during the 0.15 second gap after the effect
            // started.
            if (zombie == null || zombie.IsCompletelyDamaged)
            {
                return;
            }
            GameObjectSingleton<KillObserver>.Instance.Unregister(zombie, breakOut: true);
            GameObjectSingleton<DDPoolFactory>.Instance.Pool.ReturnInstance(zombie.transform);
            DOVirtual.DelayedCall(0.1f, () =>
            {
                SpawnPrefabsInRadius.SpawnSinglePrefabPooled(spawnPoint, replacement, 0f);
            }, false);
        });
    }

}
