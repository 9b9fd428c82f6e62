/*
 * Tracks an objective that counts special power uses. The count is stored in objective memory
 * under memoryKey. Subscriptions to the Usables in the scene's special power slots are made at
 * start and removed at cleanup.
 */
using System.Linq;
using UnityEngine;

public class UseSpecialPowerObjetive : AbstractObjectiveDefinition
{
    public override float TrackedProgress => memory == null ? 0 : memory.RememberLong(memoryKey, 0);

    [SerializeField] private string memoryKey = "useSpecialPower";

    private Usable[] usables;
    protected override string formatDescription(string input)
    {
        input = input.Replace("{{quantity}}", quantity.ToString());
        input = input.Replace("{{scope}}", AbstractObjectiveDefinition.scopeString(scope));
        return input;
    }
    protected override void startImpl()
    {
        var slots = FindObjectsOfType<SpecialPowerSlotProxy>();
        // Slots without a usable are skipped, so only usables present when the objective starts
        // are counted.
        usables = slots.Where(t => t.Slot.MyUsable != null).Select(t => t.Slot.MyUsable).ToArray();
        foreach (var usable in usables)
        {
            usable.WasUsed += EnergyUsed;
        }
        startScope(memoryKey);
    }

    private void EnergyUsed(Usable usable)
    {
        if (!Active) return;
        if (Completed) return;

        // A zero count restarts the scope before the first use is recorded.
        if (Progress == 0)
        {
            startScope(memoryKey);
        }
        memory.Increase(memoryKey, 1L);
        // Completion is checked again after the increment so the use that reaches the target
        // triggers InjectCompleted.
        if (Completed)
        {
            InjectCompleted();
        }
        notifiyAboutProgress();
    }
    protected override void cleanUpImpl()
    {

        foreach (var usable in usables)
        {
            usable.WasUsed -= EnergyUsed;
        }
    }
}
