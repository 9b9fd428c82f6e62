/*
 * Offers wander points as targets ranked by their Priority, leaving out points visited in the last
 * 30 seconds. Handling moves the character near the point and holds it there for one second. The
 * point is then marked as visited, so other points are chosen next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WanderHandler : AbstractTargetHandler<WanderPoint> {

    private float reachedPointTime = -1f;

    private readonly List<WanderPoint> lastWanderPoints = new List<WanderPoint>();


    protected override bool IsValidTargetImpl(WanderPoint target) {
        return !lastWanderPoints.Contains(target);
    }

    protected override float GetPriorityImpl(WanderPoint target) {
        return target.Priority;
    }

    protected override void HandleImpl(WanderPoint target) {
        CharacterResponsibleFor.IsRunning = false;
        // Each call draws a new destination 0.25 units from the point in a random direction.
        CharacterResponsibleFor.MoveTowards(target.Position + RandomExtension.RandomPointOnUnitCircle(0.25f), false);

        // dont start wandering if we are still moving too far away
        if (distanceToTarget(target) > 0.1f)
            return;

        // A value of -1 means the character has not arrived; the first call within 0.1 units
        // records the arrival time.
        if (reachedPointTime == -1)
            reachedPointTime = Time.time;

        // The character stays for one second after arriving. After that the timer is reset for the
        // next point and this point is blocked.
        if (Time.time - reachedPointTime <= 1f) {
            CharacterResponsibleFor.Stay();
            return;
        }
        

        reachedPointTime = -1f;

        lastWanderPoints.Add(target);
        // Each visit starts its own 30-second timer, after which the point becomes a valid target
        // again.
        StartCoroutine(removeTargetFromLastPoints(target));
    }

    private IEnumerator removeTargetFromLastPoints(WanderPoint target) {
        yield return new WaitForSeconds(30f);
        lastWanderPoints.Remove(target);
    }
}
