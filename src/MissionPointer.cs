using DG.Tweening;
using UnityEngine;

/// <summary>
/// An arrow that points at the highlighted card or button: it glides from one target to the next
/// and follows the target while it moves.
/// </summary>
public class MissionPointer : MonoBehaviour
{
    [SerializeField]
    private Vector3 offset;

    [SerializeField]
    private float moveDuration = 0.15f;

    private Transform target;
    private Tween moveTween;

    public Transform Target => target;

    public void PointAt(Transform newTarget)
    {
        if (newTarget == null)
        {
            Hide();
            return;
        }

        var wasHidden = target == null || !gameObject.activeSelf;
        target = newTarget;
        gameObject.SetActive(true);
        moveTween?.Kill();

        if (wasHidden)
        {
            transform.position = newTarget.position + offset;
        }
        else
        {
            // Unscaled, because the panels that use it can be open while the game is paused.
            moveTween = transform.DOMove(newTarget.position + offset, moveDuration).SetUpdate(true);
        }
    }

    public void StopPointingAt(Transform oldTarget)
    {
        if (target == oldTarget)
            Hide();
    }

    public void Hide()
    {
        moveTween?.Kill();
        moveTween = null;
        target = null;
        gameObject.SetActive(false);
    }

    private void LateUpdate()
    {
        if (target == null)
            return;
        if (moveTween != null && moveTween.IsActive())
            return;
        transform.position = target.position + offset;
    }

    private void OnDestroy()
    {
        moveTween?.Kill();
    }
}
