/*
 * When this object keeps touching a CharacterBehaviour collider for longer than threshold seconds,
 * collisions between the two colliders are ignored for two seconds so they can separate.
 */
using UnityEngine;
using DG.Tweening;

public class DecolideRigidbodies : MonoBehaviour
{
    [SerializeField] private float threshold;

    private Collider2D myCollider2D;
    private float startedCollision = 0;
    private bool active;
    private Tween decolideTween;

    private void Start()
    {
        myCollider2D = GetComponent<Collider2D>();
    }

    private void OnDestroy()
    {
        decolideTween?.Kill();
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        if (!enabled) return;
        // While a decolide is pending, every further contact is ignored, so only one pair is
        // decolided at a time.
        if (active) return;
        Collider2D collisionCollider = collision.collider;
        if (!collisionCollider.TryGetComponent(out CharacterBehaviour cb)) return;
        // -1 means no timing is in progress, so the next stay only records the start time. The
        // initial value of 0 instead counts from time zero.
        if (startedCollision == -1f)
        {
            startedCollision = Time.time;
            return;
        }

        if (Time.time - startedCollision < threshold) return;

        Physics2D.IgnoreCollision(myCollider2D, collisionCollider, true);
        active = true;
        // Contacts are ignored for 2 s, then restored only if both colliders still exist; either
        // way this component decolides again afterwards.
        decolideTween = DOVirtual.DelayedCall(2, () =>
        {
            active = false;
            if (collisionCollider == null || myCollider2D == null) return;
            Physics2D.IgnoreCollision(myCollider2D, collisionCollider, false);
        });
        startedCollision = -1;
    }
}
