/*
 * Keeps a list of loot objects for its owner and raises events when loot is added or dropped. When
 * the owner's IDamagable becomes completely damaged, every item is scattered around the current
 * position and the list ends up empty. When the game manager begins preparing a wave, the
 * remaining items are returned to the pool. The subscriptions made in Start are removed in
 * OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LootSack : MonoBehaviour {

    public event Action<GameObject> AddedLoot;
    public event Action<GameObject> DroppedLoot;

    public IReadOnlyList<GameObject> LootInventory => lootInventory;

    private readonly List<GameObject> lootInventory = new List<GameObject>();
    private RAGameManager gameManager;
    private IDamagable myDamagable;

    void Start()
    {
        // Both subscriptions are optional: a missing IDamagable or game manager just skips that
        // event.
        myDamagable = GetComponent<IDamagable>();

        if (myDamagable != null) {
            myDamagable.ReceivedDamage += OnHealthChanged;
        }

        gameManager = RAGameManager.FindInstance();

        if (gameManager != null)
        {
            gameManager.BeginPrepareWave += OnBeginPrepareWave;
        }
    }

    public void AddLootToInventory(GameObject loot)
    {

        lootInventory.Add(loot);

        AddedLoot?.Invoke(loot);
    }

    private void OnHealthChanged(IDamagable subject, Damage damage) {

        if (!myDamagable.IsCompletelyDamaged)
            return;

        Vector3 pos = transform.position;

        // Iterates over a copy because dropLoot removes each item from lootInventory during the
        // loop.
        foreach (var loot in lootInventory.ToArray())
        {
            dropLoot(pos, loot);
        }
        
        ResetLootSack();
    }

    private void dropLoot(Vector3 pos, GameObject loot) {
        // The item is removed from the list before the null check, so destroyed entries are also
        // cleared out.
        lootInventory.Remove(loot);

        // A missing or destroyed item is dropped from the list without being activated or
        // announced.
        if (loot == null || loot.Equals(null))
            return;
        
        loot.SetActive(true);
        DroppedLoot?.Invoke(loot);
        // The item is thrown to a random position within 6 units of pos.
        SpawnPrefabsInRadius.ExplodeObjectToRandomPosition
            (loot, pos, 6f, false);
    }

    public void DropRandomLoot() {

        int inventorySize = lootInventory.Count;

        if (inventorySize == 0)
            return;

        // The index is uniform over 0 to Count-1, because the int Range excludes its upper bound.
        int lootindex = UnityEngine.Random.Range(0, inventorySize);
        GameObject loot = lootInventory[lootindex];

        dropLoot(transform.position, loot);
    }

    /// <summary>
    /// Unlike dropLoot, this returns the object to the shared pool instead of putting it into the
    /// world, and it does not raise DroppedLoot.
    /// </summary>
    public void RemoveSpecificLoot(GameObject loot) {
        if (!lootInventory.Contains(loot))
            return;
        
        GameObjectSingleton<DDPoolFactory>.Instance.Pool.ReturnInstance(loot.transform);
        lootInventory.Remove(loot);
    }

    private void OnBeginPrepareWave(int wave) {
        ResetLootSack();
    }

    public void ResetLootSack() {

        // Null entries are skipped when returning items to the pool, but Clear still removes them.
        foreach (GameObject item in lootInventory) {
            if (item == null)
                continue;
            GameObjectSingleton<DDPoolFactory>.Instance.Pool.ReturnInstance(item.transform);
        }
        lootInventory.Clear();
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.BeginPrepareWave -= OnBeginPrepareWave;
        }

        if (myDamagable != null)
        {
            myDamagable.ReceivedDamage -= OnHealthChanged;
        }
    }
}
