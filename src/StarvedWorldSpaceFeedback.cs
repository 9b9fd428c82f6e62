/*
 * Spawns a pooled copy of feedbackPrefab above a world position, moves it upward while it shrinks
 * away near the end, and returns it to the DDPoolFactory pool once the shrink completes.
 * ShowEmission can delay the spawn.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Shows the starved mark rising over a survivor who got no food, then returns it to the pool.
/// </summary>
public class StarvedWorldSpaceFeedback : GameObjectSingleton<StarvedWorldSpaceFeedback>
{
    [SerializeField] private GameObject feedbackPrefab;
    [SerializeField] private Vector3 offset = new Vector3(0f, 1f, 0f);
    [SerializeField] private float riseHeight = 1.5f;
    [SerializeField] private float duration = 1.2f;

    protected override bool dontDestroyOnLoad => false;

    public void ShowEmission(Vector3 position, float delay = 0f)
    {
        if (delay > 0f)
        {
            // The position is captured by value, so if the survivor moves during the delay, the
            // mark still appears where it was asked for.
            DOVirtual.DelayedCall(delay, () => emit(position));
            return;
        }

        emit(position);
    }

    private void emit(Vector3 position)
    {
        if (feedbackPrefab == null)
        {
            return;
        }

        var start = position + offset;
        var pool = GameObjectSingleton<DDPoolFactory>.Instance.Pool;
        var instance = pool.RequestInstance(feedbackPrefab.transform, t =>
        {
            t.SetPositionAndRotation(start, Quaternion.identity);
            // The scale is reset from the prefab because an earlier use of this instance shrank it
            // to zero.
            t.localScale = feedbackPrefab.transform.localScale;
        });

        // Kills tweens left on a reused instance, so an older scale tween cannot return it to the
        // pool mid-animation.
        instance.DOKill();
        instance.DOMoveY(start.y + riseHeight, duration).SetEase(Ease.OutCubic);
        // With a duration of 1.2, the mark rises for 1.2 s and shrinks over the last 0.36 s,
        // starting at 0.84 s.
        instance.DOScale(Vector3.zero, duration * 0.3f).SetDelay(duration * 0.7f).SetEase(Ease.InBack)
            .OnComplete(() => pool.ReturnInstance(instance));
    }
}
