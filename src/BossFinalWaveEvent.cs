/*
 * Runs the zombie horde event and adds one boss to it. The boss is a random prefab, spawned at a
 * random spawn point of the first ProgressBasedZombieSpawner found, with its level set one above
 * the current threat level. Cleanup is handed on to the horde event.
 */
using UnityEngine;

public class BossFinalWaveEvent : AbstractFinalWaveEvent
{
    [SerializeField] private ZombieHordeFinalWaveEvent zombieHorderFinal;
    [SerializeField] private GameObject[] bossPrefabs;
    public override float Progress { get; }

    public override string ProgressRepresentation { get; }

    protected override void FinalWavePrepare()
    {
        zombieHorderFinal.StartWaveProgress();
        // Random.Range with ints excludes the upper bound, so the index stays within 0 to Length -
        // 1.
        var bossToSpawn = bossPrefabs[Random.Range(0, bossPrefabs.Length)];
        var spawners = FindObjectOfType<ProgressBasedZombieSpawner>().SpawnPoints;
        var spawnPoint = spawners[Random.Range(0, spawners.Length)];
        StupidEnemy e = Instantiate(bossToSpawn, spawnPoint.position, Quaternion.identity).GetComponent<StupidEnemy>();
        if (e != null)
        {
            e.Level = GameObjectSingleton<ZombieThreatManager>.Instance.ZombieThreatLevel + 1;
        }
    }

    protected override void CleanupImpl()
    {
        zombieHorderFinal.Cleanup();
    }
}
