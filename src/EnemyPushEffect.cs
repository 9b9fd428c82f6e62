using DG.Tweening;
using UnityEngine;

/// <summary>
/// Shoves a transform a short way over a duration, easing out; a new push on the same transform
/// replaces the running one.
/// </summary>
public static class EnemyPushEffect
{
    private const string pushTweenId = "EnemyPush";

    public static void PushTransform(Transform target, Vector3 direction, float force, float duration)
    {
        if (target == null || direction.sqrMagnitude == 0f || force == 0f)
            return;

        direction.z = 0f;
        var start = target.position;
        var end = start + direction.normalized * force;

        DOTween.Kill(target, pushTweenId);
        target.DOMove(end, duration).SetEase(Ease.OutQuad).SetId(pushTweenId);
    }

    public static void PushTransformFromOrigin(Transform target, Vector3 origin, float force, float duration)
    {
        if (target == null)
            return;

        var direction = target.position - origin;
        if (direction.sqrMagnitude == 0f)
            direction = Random.insideUnitCircle.normalized;

        PushTransform(target, direction, force, duration);
    }

    /// <summary>
    /// Ends a running push where it is, e.g. when the pushed object goes back to the pool.
    /// </summary>
    public static void StopPush(Transform target)
    {
        if (target == null)
            return;
        DOTween.Kill(target, pushTweenId);
    }
}
