/*
 * Objective that counts shutdowns reported by the first FactoryMachineShutdown found in the scene.
 * Each accepted shutdown raises the memory counter under "machine". Completion is injected on the
 * shutdown that reaches the goal, and listeners are notified on every counted one.
 */
using System;
using UnityEngine;

public class StopMachineObjective : AbstractObjectiveDefinition
{
    private const string memoryKey = "machine";

    private FactoryMachineShutdown shutdownConsole;

    public override float TrackedProgress => memory == null ? 0 : memory.RememberLong(memoryKey);

    protected override string formatDescription(string input)
    {
        input = input.Replace("{{quantity}}", Quantity.ToString());
        input = input.Replace("{{scope}}", scopeString(scope));
        return input;
    }

    protected override void startImpl()
    {
        // Takes the first shutdown console found in the scene; cleanUpImpl unsubscribes from this
        // same instance.
        shutdownConsole = FindObjectOfType<FactoryMachineShutdown>();
        shutdownConsole.OnMachineShutdown += MachineShutdown;
        startScope(memoryKey);
        Quantity = quantity;
    }

    private void MachineShutdown()
    {
        if (!Active)
        {
            return;
        }

        // Shutdowns after completion are ignored, so the counter never exceeds the goal through
        // this handler.
        if (Completed)
        {
            return;
        }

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
        shutdownConsole.OnMachineShutdown -= MachineShutdown;
    }
}
