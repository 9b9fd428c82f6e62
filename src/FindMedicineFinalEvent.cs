/*
 * Runs a final wave event whose goal is to collect medicine dropped by killed zombies. Preparing
 * it stops initial spawns, empties the medicine energy, starts its sub-events and listens for
 * kills; each enemy kill may spawn a pooled medicine drop. Cleanup undoes each of these steps.
 */
using UnityEngine;

public class FindMedicineFinalEvent : AbstractFinalWaveEvent
{
    [SerializeField] private GameObject medicineDropPrefab;
    [SerializeField] private EnergyType medicineType;
    private KillObserver killObserver;
    [SerializeField] private float medicineDropChance;
    [SerializeField] private AbstractFinalWaveEvent[] subEvents;
    [SerializeField] private InitialZombieSpawner initialZombieSpawner;

    /// <summary>
    /// Collected over maximum medicine, e.g. 3 of 10 gives 0.3 and the text "3/10 Medicine".
    /// </summary>
    public override float Progress => (float)medicineType.AvailableTokens / (float)medicineType.MaxAmount;

    public override string ProgressRepresentation => medicineType.AvailableTokens + "/" + medicineType.MaxAmount + " Medicine";

    protected override void FinalWavePrepare()
    {
        initialZombieSpawner.InitialSpawnsActive = false;
        medicineType.ClearEnergy();
        foreach (var item in subEvents)
        {
            item.StartWaveProgress();
        }
        killObserver = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<KillObserver>();
        killObserver.DestroyedDamagable += OnDestroyedDamagable;
    }

    private void OnDestroyedDamagable(IDamagable damagable, IDamageDealer dealer)
    {
        if (!(damagable is IEnemy))
        {
            return;
        }
        // Enemies that are not MonoBehaviours are ignored, since the drop needs a transform
        // position.
        MonoBehaviour damagableAsMono = damagable as MonoBehaviour;
        if (damagableAsMono == null)
        {
            return;
        }
        // Rolls medicineDropChance through ForcedProbabilityRandom under a fixed key; a failed
        // roll means no drop.
        if (!ForcedProbabilityRandom.RandomProbability("medicineDropFromZombie", medicineDropChance))
        {
            return;
        }
        GameObjectSingleton<DDPoolFactory>.Instance.Pool.RequestInstance(medicineDropPrefab.transform, (t) =>
        {
            SpawnPrefabsInRadius.ExplodeObjectToRandomPosition(t, damagableAsMono.transform.position, 1f, false);
        }, true);
    }

    protected override void CleanupImpl()
    {
        initialZombieSpawner.InitialSpawnsActive = true;
        // Pooled medicine drops of this prefab are cleared together with the rest of the event.
        GameObjectSingleton<DDPoolFactory>.Instance.Pool.ClearType(medicineDropPrefab.transform);
        if (killObserver != null)
        {
            killObserver.DestroyedDamagable -= OnDestroyedDamagable;
        }
        foreach (var item in subEvents)
        {
            item.Cleanup();
        }
        medicineType.ClearEnergy();
    }
}
