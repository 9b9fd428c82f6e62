using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Shows item icons when base items act: in the feedback bar (timed, or kept until removed) or in
/// the world at a position, on a pivot or on a character.
/// </summary>
public class ItemFeedbackManager : MonoBehaviour
{
    [Header("Bar")]
    [SerializeField] private BarItemFeedback barFeedbackPrefab;
    [SerializeField] private Transform barContainer;

    [Header("World")]
    [SerializeField] private ItemFeedback worldFeedbackPrefab;
    [SerializeField] private Vector3 pivotOffset = new Vector3(0f, 1f, 0f);
    [SerializeField] private Vector3 characterCenterOffset = new Vector3(0f, 0.5f, 0f);

    private readonly List<ItemFeedback> barFeedbacks = new List<ItemFeedback>();

    public IReadOnlyList<ItemFeedback> BarFeedbacks => barFeedbacks;

    /// <summary>
    /// A duration of zero or less keeps the feedback until RemoveBarFeedback.
    /// </summary>
    public ItemFeedback PlaceBarFeedback(Sprite icon, float duration = 0f)
    {
        BarItemFeedback feedback = Instantiate(barFeedbackPrefab, barContainer);
        prepare(feedback, icon);
        feedback.SetUpgradeIconActive(false);
        barFeedbacks.Add(feedback);

        if (duration > 0f)
        {
            DOVirtual.DelayedCall(duration, () => RemoveBarFeedback(feedback), false);
        }

        return feedback;
    }

    public void RemoveBarFeedback(ItemFeedback feedback)
    {
        barFeedbacks.Remove(feedback);
        if (feedback != null)
        {
            Destroy(feedback.gameObject);
        }
    }

    /// <summary>
    /// With a parent the feedback moves along with it.
    /// </summary>
    public ItemFeedback PlaceWorldFeedback(Sprite icon, float duration, Vector3 position, Transform parent = null)
    {
        ItemFeedback feedback = Instantiate(worldFeedbackPrefab, position, Quaternion.identity, parent);
        prepare(feedback, icon);
        removeAfter(feedback, duration);
        return feedback;
    }

    /// <summary>
    /// Places the feedback above the pivot; followPivot keeps it there while the pivot moves.
    /// </summary>
    public ItemFeedback PlaceWorldFeedbackOnPivot(Sprite icon, float duration, Transform pivot, bool followPivot)
    {
        return PlaceWorldFeedback(icon, duration, pivot.position + pivotOffset, followPivot ? pivot : null);
    }

    public ItemFeedback PlaceWorldFeedbackOnCharacterCenter(Sprite icon, float duration, Transform character)
    {
        return PlaceWorldFeedback(icon, duration, character.position + characterCenterOffset, character);
    }

    private static void prepare(ItemFeedback feedback, Sprite icon)
    {
        feedback.SetIcon(icon);
        feedback.SetText(string.Empty);
        feedback.SetTextFieldActive(false);
    }

    private static void removeAfter(ItemFeedback feedback, float duration)
    {
        DOVirtual.DelayedCall(duration, () =>
        {
            if (feedback != null)
            {
                Destroy(feedback.gameObject);
            }
        }, false);
    }
}
