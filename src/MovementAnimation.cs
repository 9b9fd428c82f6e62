/*
 * Each LateUpdate compares the parent's position (or this object's, when it has no parent) with
 * last frame's and treats the result as moving when speed reaches minMoveSpeed. When moving, it
 * flips the sprite toward the horizontal motion and lifts the local position by a bob, and when
 * not, it snaps back to the rest position.
 */
using UnityEngine;

/// <summary>
/// Sits on the sprite child of a character or enemy: faces the sprite the way the body moves and
/// bobs it while walking.
/// </summary>
public class MovementAnimation : MonoBehaviour
{
    [SerializeField] private float bobHeight = 0.08f;
    [SerializeField] private float bobFrequency = 8f;
    [SerializeField] private float minMoveSpeed = 0.05f;

    private SpriteRenderer spriteRenderer;
    private Transform body;
    private Vector3 lastBodyPosition;
    private Vector3 baseLocalPosition;
    private float walkTime;

    public bool IsMoving { get; private set; }

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        baseLocalPosition = transform.localPosition;
    }

    private void OnEnable()
    {
        // The body is chosen again and the tracking state reset on every enable, so the first
        // frame doesn't read a jump from a stale position.
        body = transform.parent != null ? transform.parent : transform;
        lastBodyPosition = body.position;
        walkTime = 0f;
        transform.localPosition = baseLocalPosition;
    }

    private void LateUpdate()
    {
        var position = body.position;
        var delta = position - lastBodyPosition;
        lastBodyPosition = position;

        var dt = Time.deltaTime;
        IsMoving = dt > 0f && delta.magnitude / dt >= minMoveSpeed;

        if (IsMoving)
        {
            // Purely vertical motion keeps the last facing instead of flipping back.
            if (spriteRenderer != null && Mathf.Abs(delta.x) > 0.0001f)
                spriteRenderer.flipX = delta.x < 0f;

            walkTime += dt;
            // The absolute sine keeps the hop above rest height; with the defaults it peaks at
            // 0.08 units and repeats every pi/8, about 0.39 seconds.
            var bob = Mathf.Abs(Mathf.Sin(walkTime * bobFrequency)) * bobHeight;
            transform.localPosition = baseLocalPosition + Vector3.up * bob;
        }
        else
        {
            walkTime = 0f;
            transform.localPosition = baseLocalPosition;
        }
    }
}
