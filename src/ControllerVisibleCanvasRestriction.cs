/*
 * Blocks the trigger on the same object while the CanvasGroup's alpha is below 0.95, it blocks no
 * raycasts or it is not interactable. The check runs every frame; for example, a group fading in
 * at 0.9 alpha still blocks.
 */
using UnityEngine;

public class ControllerVisibleCanvasRestriction : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup canvasGroup;
    private bool ignoring;

    private AbstractControllerTrigger trigger;

    private void Start() {
        trigger = GetComponent<AbstractControllerTrigger>();
    }

    private void Update() {
        bool wasIgnoring = ignoring;
        ignoring = canvasGroup.alpha < 0.95f || !canvasGroup.blocksRaycasts || !canvasGroup.interactable;
        if (ignoring != wasIgnoring) {
            if (ignoring) {
                trigger.IgnoreInputRequests.Add(this);
            } else {
                trigger.IgnoreInputRequests.Remove(this);
            }
        }
    }
}
