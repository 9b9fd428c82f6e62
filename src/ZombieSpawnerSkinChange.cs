/*
 * Gives zombies of one type from a spawner extra skins. For each spawned StupidEnemy of that type
 * with a SpriteChanger, the changer's possible sprites are replaced by its original list plus
 * skinsToAdd.
 */
using UnityEngine;

public class ZombieSpawnerSkinChange : MonoBehaviour
{
    private Sprite[] possibleSpritesForZombieType;

    [SerializeField]
    private Sprite[] skinsToAdd;

    [SerializeField]
    private ProgressBasedZombieSpawner zombieSpawner;

    [SerializeField]
    private ZombieType zombieType;

    private void Start()
    {
        zombieSpawner.SpawnedDamagable += OnSpawnedDamagable;
    }

    private void OnDestroy()
    {
        if (zombieSpawner != null)
        {
            zombieSpawner.SpawnedDamagable -= OnSpawnedDamagable;
        }
    }

    private void OnSpawnedDamagable(IDamagable damagable)
    {
        var enemy = damagable as StupidEnemy;

        if (enemy == null || enemy.TypeStats != zombieType)
        {
            return;
        }

        SpriteChanger changer = enemy.GetComponent<SpriteChanger>();

        if (changer == null)
        {
            return;
        }

        // The combined array is built once from the first matching enemy's sprites, and that same
        // array instance goes to every later matching changer.
        if (possibleSpritesForZombieType == null)
        {
            var newSprites = new System.Collections.Generic.List<Sprite>(changer.PossibleSprites);
            newSprites.AddRange(skinsToAdd);

            possibleSpritesForZombieType = newSprites.ToArray();
        }

        changer.PossibleSprites = possibleSpritesForZombieType;
    }
}
