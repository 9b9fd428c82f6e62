/*
 * Gives a button a priority and reports whether it can take selection: its object must be active
 * in the hierarchy, and its CanvasGroup must be interactable and block raycasts. The CanvasGroup
 * is forcedParentCanvas, or the nearest one found on or above the object.
 */
using UnityEngine;

public class DefaultControllerButton : MonoBehaviour
{
    [SerializeField]
    private int priority;
    [SerializeField]
    private CanvasGroup forcedParentCanvas;

    public int Priority => priority;

    public bool IsSelectable()
    {
        if (!gameObject.activeInHierarchy)
        {
            return false;
        }

        CanvasGroup canvasGroup = forcedParentCanvas;
        if (canvasGroup == null)
        {
            // Only the nearest group is checked, not any groups further up.
            canvasGroup = GetComponentInParent<CanvasGroup>();
        }

        if (canvasGroup != null)
        {
            if (!canvasGroup.interactable || !canvasGroup.blocksRaycasts)
            {
                return false;
            }
        }

        return true;
    }
}
