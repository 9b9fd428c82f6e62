/*
 * Emits either at once or after the delay via DOTween. Each emit takes a pooled copy of the
 * prefab, writes the signed amount, puts the icon on its first SpriteRenderer, and tweens the copy
 * upward and down to zero scale. When the shrink completes, the copy goes back to the pool.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows a gained reward (its icon and "+amount") rising over the place where it was looted, then returns the label to the pool.
/// </summary>
public class PointsWorldSpaceFeedback : GameObjectSingleton<PointsWorldSpaceFeedback>
{
    [SerializeField] private GameObject feedbackPrefab;
    [SerializeField] private Vector3 offset = new Vector3(0f, 1f, 0f);
    [SerializeField] private float riseHeight = 1.5f;
    [SerializeField] private float duration = 1.2f;

    protected override bool dontDestroyOnLoad => false;

    public void ShowPointsEmission(Vector3 position, long amount, float delay = 0f, Sprite icon = null)
    {
        if (delay > 0f)
        {
            // The position, amount and icon are captured now, so later changes at the source don't
            // affect the delayed label.
            DOVirtual.DelayedCall(delay, () => emit(position, amount, icon));
            return;
        }

        emit(position, amount, icon);
    }

    private void emit(Vector3 position, long amount, Sprite icon)
    {
        if (feedbackPrefab == null)
        {
            return;
        }

        var start = position + offset;
        var pool = GameObjectSingleton<DDPoolFactory>.Instance.Pool;
        var instance = pool.RequestInstance(feedbackPrefab.transform, t =>
        {
            // Scale is reset on each request because the shrink tween leaves a reused copy at zero
            // scale.
            t.SetPositionAndRotation(start, Quaternion.identity);
            t.localScale = feedbackPrefab.transform.localScale;
        });

        var label = instance.GetComponentInChildren<TMP_Text>(true);
        if (label != null)
        {
            // Negative amounts get a minus before their absolute value, and zero or positive
            // amounts get a plus.
            label.text = (amount >= 0 ? "+" : "-") + NumberToString.Format(Mathf.Abs(amount));
        }

        var iconRenderer = instance.GetComponentInChildren<SpriteRenderer>(true);
        if (iconRenderer != null)
        {
            iconRenderer.sprite = icon;
            // A null icon clears the sprite and disables the renderer, so a reused copy shows no
            // leftover icon.
            iconRenderer.enabled = icon != null;
        }

        instance.DOKill();
        instance.DOMoveY(start.y + riseHeight, duration).SetEase(Ease.OutCubic);
        // The shrink runs over the last 30% of duration, so with 1.2 s it starts at 0.84 s and
        // ends with the rise.
        instance.DOScale(Vector3.zero, duration * 0.3f).SetDelay(duration * 0.7f).SetEase(Ease.InBack)
            .OnComplete(() => pool.ReturnInstance(instance));
    }
}
