/*
 * Drives a character to a ProgressLootable assigned to it and unlocks it over several calls.
 * HandleImpl walks to a cached reachable position, starts the unlock on first arrival and
 * continues it on later calls until the target is looted. QuitImpl releases the target. Targets
 * only count as valid while they are unlooted, ordered open and held by this character.
 */
using RandomNumberGeneration;
using UnityEngine;

public class LootableProgressLootBehaviour : AbstractTargetHandler<ProgressLootable>
{
    [SerializeField] private LayerMask enemyLayerMask;

    private ProgressLootable lastTarget;
    private ProgressLootable lastReachedTarget;
    private Vector3 lastTargetPosition;

    protected override float GetPriorityImpl(ProgressLootable target)
    {
        // Always the highest possible priority, so a valid loot target outranks any finite
        // priority.
        return float.MaxValue;
    }

    protected override void HandleImpl(ProgressLootable target)
    {
        if (target == null)
        {
            return;
        }

        // The reachable position is recomputed only when the target changes, sparing a
        // closest-position query on every call.
        var targetPosition = lastTargetPosition;
        if(target != lastTarget)
        {
            targetPosition = PathfindingHelper.ClosestPosition(target.Position);
            lastTargetPosition = targetPosition;
        }

        lastTarget = target;

        // Squared distances avoid a square root: 5 × 5 means within 5 units, and 0.4 × 0.4 means
        // within 0.4 units.
        var sqrOffsetFromTarget = (targetPosition - CharacterResponsibleFor.Position).sqrMagnitude;
        if (sqrOffsetFromTarget < 5 * 5)
        {
            CharacterResponsibleFor.IsRunning = true;
        }
        CharacterResponsibleFor.MoveTowards(targetPosition);
        CharacterResponsibleFor.IsRunning = true;

        // other check because coordinates of target are a bit different to collider
        if (sqrOffsetFromTarget < 0.4f * 0.4f)
        {
            // The first call in range starts the unlock. Later calls continue it until WasLootet,
            // and then the reset lets a later target start fresh.
            if (lastReachedTarget != target)
            {
                target.StartUnlock(CharacterResponsibleFor);
                lastReachedTarget = target;
            }
            else
            {
                target.ContinueUnlock();
                if (target.WasLootet)
                {
                    lastReachedTarget = null;
                }
            }
        }
    }

    protected override void QuitImpl(ProgressLootable target)
    {
        target.HandlingQuittedBy(CharacterResponsibleFor);
        // Clearing this makes a renewed approach call StartUnlock again instead of ContinueUnlock.
        lastReachedTarget = null;
    }

    protected override bool IsValidTargetImpl(ProgressLootable target)
    {
        return target.WasLootet == false && target.OpenCommand == true && target.CurrentLooter == CharacterResponsibleFor;
    }
}
