/*
 * Each frame compares the event system's selection with the last one seen. When a new selection
 * lies under the scroll content, it computes the normalized position that brings it into view. It
 * then eases toward that position using unscaled time, so scrolling also runs while time is
 * paused.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// While enabled, scrolls its ScrollRect so that the selected element inside the content stays in
/// view (for controller navigation through long lists).
/// </summary>
[RequireComponent(typeof(ScrollRect))]
public class AutoScrollView : MonoBehaviour
{
    [SerializeField]
    private float scrollSpeed = 10f;

    private ScrollRect scrollRect;
    private GameObject lastSelected;
    private Vector2 targetPosition;
    private bool scrolling;

    private void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
    }

    private void OnEnable()
    {
        // Forces the current selection to be re-evaluated on enable and drops any scroll target
        // left from before.
        lastSelected = null;
        scrolling = false;
    }

    private void Update()
    {
        if (scrollRect == null || scrollRect.content == null || EventSystem.current == null)
        {
            return;
        }

        GameObject selected = EventSystem.current.currentSelectedGameObject;
        if (selected != lastSelected)
        {
            lastSelected = selected;
            if (selected != null && selected.transform.IsChildOf(scrollRect.content))
            {
                RectTransform child = selected.GetComponent<RectTransform>();
                if (child != null)
                {
                    targetPosition = scrollRect.GetSnapToPositionToBringChildIntoView(child);
                    scrolling = true;
                }
            }
        }

        if (!scrolling)
        {
            return;
        }

        Vector2 current = scrollRect.normalizedPosition;
        // The factor is clamped to 1. At speed 10 and 0.016 s per frame, each frame covers 0.16 of
        // the remaining distance; a frame of 0.1 s or longer jumps straight to the target.
        Vector2 next = Vector2.Lerp(current, targetPosition, Mathf.Clamp01(scrollSpeed * Time.unscaledDeltaTime));
        // Snaps once within about 0.003 of the target, since the lerp alone would only approach it
        // and never arrive.
        if ((next - targetPosition).sqrMagnitude < 0.00001f)
        {
            next = targetPosition;
            scrolling = false;
        }
        scrollRect.normalizedPosition = next;
    }
}
