/*
 * Spawns enemies as a watched damageable loses life, spreading ProgressiveNumberOfEnemies spawns
 * evenly over its damage. Start resolves the damageable and sets the total to the base count plus
 * the current map pieces. Each damage event then spawns however many enemies are now due. The
 * component removes itself once the total is reached, or right away if no damageable is found.
 */
using UnityEngine;

public class SpawnZombiesUntilDestruction : MonoBehaviour
{
    private IDamagable damagable;
    
    [SerializeField]
    private int baseNumOfEnemies;
    [SerializeField] private GameObject destroyableToListenTo;
    [SerializeField] private MapPieceManager mapPieceManager;
    [SerializeField] private GenericSpawnEvent spawnEventToUse;
    [SerializeField] private Transform transformWhereToSpawn;
    private int alreadySpawnedEnemies = 0;
    public int ProgressiveNumberOfEnemies { get; set; }

    private void Start()
    {
        damagable = destroyableToListenTo.GetComponent<IDamagable>();
        if (damagable == null)
        {
            Destroy(this);
            return;
        }

        ProgressiveNumberOfEnemies = baseNumOfEnemies + mapPieceManager.CurrentPieces;
        damagable.ReceivedDamage += OnReceivedDamage;
    }

    private void OnDestroy()
    {
        if (damagable != null)
        {
            damagable.ReceivedDamage -= OnReceivedDamage;
        }
    }

    private void OnReceivedDamage(IDamagable damagable, Damage damage)
    {
        // Once the total has been spawned, later damage does nothing.
        if (alreadySpawnedEnemies == ProgressiveNumberOfEnemies) return;

        float lifePercentage = Mathf.Clamp(damagable.RemainingLifePercentage, 0f, 1f);
        float multiplier = 1f/ProgressiveNumberOfEnemies;
        // Enemies due equal the lost fraction divided by each enemy's share. With a total of 4 and
        // 0.3 life left, 0.7 / 0.25 is 2.8, which floors to 2. With one enemy already spawned, one
        // more spawns.
        int numOfZombie = Mathf.FloorToInt((1f - lifePercentage) / multiplier) - alreadySpawnedEnemies;
        for (int i = 0; i < numOfZombie; i++)
        {
            SpawnZombie();
        }

        if (alreadySpawnedEnemies == ProgressiveNumberOfEnemies)
        {
            Destroy(this);
        }
    }

    void SpawnZombie()
    {
        // The handler is attached only around StartEvent, so only damageables from this call are
        // moved to the spawn transform.
        spawnEventToUse.SpawnedDamagable += OnSpawnedDamagable;
        spawnEventToUse.StartEvent();
        spawnEventToUse.SpawnedDamagable -= OnSpawnedDamagable;
        alreadySpawnedEnemies++;
    }

    private void OnSpawnedDamagable(IDamagable damagable)
    {
        if (damagable as MonoBehaviour != null)
        {
            (damagable as MonoBehaviour).transform.position = transformWhereToSpawn.position;
        }
    }
}
