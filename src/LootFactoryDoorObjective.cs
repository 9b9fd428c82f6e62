/*
 * Objective that counts factory doors being looted. startImpl collects the door under every
 * FactoryDoorLock in the scene, including inactive ones, and subscribes to its Looted event. Each
 * accepted loot raises a memory counter under memoryKey. TrackedProgress reads that counter back,
 * and completion is signalled once Completed reports true.
 */
using System;
using System.Linq;
using UnityEngine;

public class LootFactoryDoorObjective : AbstractObjectiveDefinition
{
    [SerializeField] private string memoryKey = "progressLootableFactoryDoors";
    [SerializeField] private AbstractProgressLootableDefiner definer;
    private FactoryDoor[] progressLootables;

    /// <summary>
    /// Reports 0 until a memory is available.
    /// </summary>
    public override float TrackedProgress => memory == null ? 0 : memory.RememberLong(memoryKey);

    protected override string formatDescription(string input)
    {
        // Replaces placeholder tokens in the description text with the quantity and scope label.
        input = input.Replace("{{quantity}}", Quantity.ToString());
        input = input.Replace("{{scope}}", scopeString(scope));
        return input;
    }

    protected override void startImpl()
    {
        progressLootables =
            FindObjectsOfType<FactoryDoorLock>().Select(t => t.GetComponentInChildren<FactoryDoor>(true)).ToArray();
        foreach (var item in progressLootables)
        {
            item.Looted += OnLooted;
        }
        startScope(memoryKey);
    }

    private void OnLooted(ProgressLootable lootable)
    {
        if (!Active)
        {
            return;
        }
            
        if (Completed)
        {
            return;
        }
        // The scope is restarted when nothing has been counted yet, before the first increment.
        if (Progress == 0)
        {
            startScope(memoryKey);
        }
        
        memory.Increase(memoryKey);
        
        // Checked again after the increment, so the loot that reaches the goal is the one that
        // injects completion.
        if (Completed)
        {
            InjectCompleted();
        }
        notifiyAboutProgress();
    }
    
    protected override void cleanUpImpl()
    {
        if (progressLootables != null)
        {
            foreach (var item in progressLootables)
            {
                // The per-item check skips doors that have been destroyed since startImpl.
                if (item != null) item.Looted -= OnLooted;
            }
        }
    }
}
