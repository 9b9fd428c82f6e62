/*
 * Circle-casts from a start position toward a target and returns up to num hit colliders, in the
 * order the cast reports them. Trigger colliders and colliders in the ignore array are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class SightCheck
{

    /// <summary>
    /// These static buffers are shared by every call. The returned list is the same object each
    /// time and is cleared on the next call, so callers must copy it to keep the results.
    /// </summary>
    private static readonly List<Collider2D> tmpResultList = new List<Collider2D>();
    private static readonly List<RaycastHit2D> tmpHitList = new List<RaycastHit2D>();

    public static List<Collider2D> FirstCollidersInSight(int num, Vector3 target, Vector3 startPosition, float range,
        float raycastThickness, Collider2D[] ignoredColliders, int layerMask) {

        tmpResultList.Clear();

        ContactFilter2D filter2D = new ContactFilter2D();
        filter2D.SetLayerMask(layerMask);
        filter2D.useTriggers = false;

        // The cast radius is 10% larger than raycastThickness, so 0.5 becomes 0.55; range limits
        // how far the cast travels.
        int hitCount = Physics2D.CircleCast(startPosition, raycastThickness * 1.1f,
            target - startPosition, filter2D, tmpHitList, range);

        for (int i = 0; i < hitCount; i++) {

            var col = tmpHitList[i].collider;

            // check filtered colliders
            if (ignoredColliders != null)
            {
                bool filtered = false;
                foreach (var ignoredCollider in ignoredColliders)
                {
                    if (ignoredCollider != col)
                        continue;
                    filtered = true;
                    break;
                }

                if (filtered)
                    continue;
            }
            
            tmpResultList.Add(col);
            
            // Collecting stops at num colliders. A num of 0 or less never matches the count, so
            // every hit that is not ignored is returned.
            if (tmpResultList.Count == num)
                break;
        }

        return tmpResultList;
    }
}
