/*
 * Emits the label either at once or after the delay via DOTween. Each emit takes a pooled copy of
 * the prefab, writes the signed amount into its text, and runs a rise tween and a shrink tween;
 * when the shrink completes, the copy goes back to the pool.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows a parts gain or loss ("+5", "-3") rising over the place where it happened, then returns the label to the pool.
/// </summary>
public class PartsWorldSpaceFeedback : GameObjectSingleton<PartsWorldSpaceFeedback>
{
    [SerializeField] private GameObject feedbackPrefab;
    [SerializeField] private Vector3 offset = new Vector3(0f, 1f, 0f);
    [SerializeField] private float riseHeight = 1.5f;
    [SerializeField] private float duration = 1.2f;

    protected override bool dontDestroyOnLoad => false;

    public void ShowPointsEmission(Vector3 position, long amount, float delay = 0f)
    {
        if (delay > 0f)
        {
            // The position and amount are captured now, so a source that moves during the delay
            // doesn't drag the label with it.
            DOVirtual.DelayedCall(delay, () => emit(position, amount));
            return;
        }

        emit(position, amount);
    }

    private void emit(Vector3 position, long amount)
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

        instance.DOKill();
        instance.DOMoveY(start.y + riseHeight, duration).SetEase(Ease.OutCubic);
        // The shrink starts at 70% of duration and lasts 30%, so with 1.2 s it runs from 0.84 s to
        // 1.2 s and ends together with the rise.
        instance.DOScale(Vector3.zero, duration * 0.3f).SetDelay(duration * 0.7f).SetEase(Ease.InBack)
            .OnComplete(() => pool.ReturnInstance(instance));
    }
}
