/*
 * Objective that advances when the final wave controller reports the door key as found. Only true
 * key-state updates count, and only while the objective is active and not yet complete. Progress
 * lives in memory under "key", and reaching the goal injects completion.
 */
using System;
using UnityEngine;

public class PickUpTheKeyObjective : AbstractObjectiveDefinition
{
    private const string memoryKey = "key";

    private FinalWaveController finalWaveController;

    public override float TrackedProgress => memory == null ? 0 : memory.RememberLong(memoryKey);

    protected override string formatDescription(string input)
    {
        input = input.Replace("{{quantity}}", Quantity.ToString());
        input = input.Replace("{{scope}}", scopeString(scope));
        return input;
    }

    protected override void startImpl()
    {
        finalWaveController = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<FinalWaveController>();
        finalWaveController.OnDoorKeyStateUpdated += onkeyFound;
        startScope(memoryKey);
    }

    private void onkeyFound(bool value)
    {
        // A false update, the key being lost or reset, never changes progress.
        if (!value)
            return;
        
        if (!Active)
            return;
            
        if (Completed)
        {
            return;
        }
        // A zero count restarts the scope before the first increment.
        if (Progress == 0)
        {
            startScope(memoryKey);
        }
        
        memory.Increase(memoryKey);
        
        if (Completed)
        {
            InjectCompleted();
        }
        notifiyAboutProgress();
    }
    
    protected override void cleanUpImpl()
    {
        // The null check covers clean-up when startImpl never ran.
        if (finalWaveController != null)
        {
            finalWaveController.OnDoorKeyStateUpdated -= onkeyFound;
        }
    }
}
