/*
 * On Start, tests this object's world rect against colliders on raycastingLayer and asks every
 * other overlapping DestroyOnOverlap to destroy its toDestroy object one frame later. If both
 * overlapping objects are on that layer and both run Start, each schedules the other, so both
 * targets are removed.
 */
using System.Collections;
using System.Collections.Generic;
using ExtensionMethods;
using UnityEngine;

public class DestroyOnOverlap : MonoBehaviour
{
    [SerializeField]
    private LayerMask raycastingLayer;

    [SerializeField]
    private GameObject toDestroy;

    private Bounds bounds;
    private Collider2D myCollider;

    void Start()
    {
        myCollider = GetComponent<Collider2D>();
        bounds = GetComponent<RectTransform>().GetWorldBounds();
        Collider2D[] overlappers = Physics2D.OverlapBoxAll(bounds.center,bounds.size, 0, raycastingLayer);

        foreach (var overlapper in overlappers)
        {
            // The box built from this object's own bounds also finds its own collider, which must
            // not schedule itself.
            if (overlapper == myCollider)
                continue;

            DestroyOnOverlap overlapDestroyer = overlapper.GetComponent<DestroyOnOverlap>();

            if (overlapDestroyer != null)
            {
                overlapDestroyer.ScheduleDestroy();
            }
        }
    }

    public void ScheduleDestroy()
    {
        StartCoroutine(DestroyNextFrame());
    }

    /// <summary>
    /// Waits one frame after the request before destroying the target.
    /// </summary>
    private IEnumerator DestroyNextFrame()
    {
        yield return null;
        Destroy(toDestroy);
    }
}
