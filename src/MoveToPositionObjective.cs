/*
 * Subscribes to every TargetArea found in the scene when the objective starts and opens a memory
 * scope under one key. Each Reached event while the objective is active and not completed advances
 * that scope, and clean-up unsubscribes from whatever areas still exist.
 */
using UnityEngine;

/// <summary>
/// Objective advanced when the squad walks into a target area of the map.
/// </summary>
public class MoveToPositionObjective : AbstractObjectiveDefinition
{
    private const string memoryKey = "targetReached";

    private TargetArea[] targetAreas = new TargetArea[0];

    /// <summary>
    /// Reads the count remembered under memoryKey, or 0 while no memory is attached.
    /// </summary>
    public override float TrackedProgress => memory == null ? 0 : memory.RememberLong(memoryKey);

    protected override void startImpl()
    {
        targetAreas = FindObjectsOfType<TargetArea>();
        foreach (var targetArea in targetAreas)
        {
            targetArea.Reached += OnReached;
        }
        startScope(memoryKey);
    }

    private void OnReached(CharacterBehaviour character)
    {
        if (!Active || Completed)
        {
            return;
        }
        advance(memoryKey);
    }

    protected override void cleanUpImpl()
    {
        foreach (var targetArea in targetAreas)
        {
            if (targetArea != null)
            {
                targetArea.Reached -= OnReached;
            }
        }
    }
}
