/*
 * In Start, switches between a restricted object and its placeholder. The restricted object is
 * shown only when a MainMenuController exists in the scene. The switch is done either by
 * activation or by CanvasGroup visibility, and an optional canvas is dimmed to placeholderAlpha
 * when the placeholder is shown.
 */
using UnityEngine;

public class ShowPlaceholderDuringGameplay : MonoBehaviour
{
    [SerializeField] GameObject restrictedObject;
    [SerializeField] GameObject placeholderObject;
    [SerializeField] float placeholderAlpha = 0.5f;
    [SerializeField] bool useCanvases;
    [SerializeField] CanvasGroup canvasToDim;

    void Start()
    {
        bool show = GameObject.FindObjectOfType<MainMenuController>() != null;

        // In canvas mode both objects stay active; hiding uses alpha, raycast blocking,
        // interactability and the LayoutElement, so the hidden one takes no layout space.
        if(useCanvases)
        {
            var canvasPlaceholder = placeholderObject.GetComponent<CanvasGroup>();
            var canvasRestricted = restrictedObject.GetComponent<CanvasGroup>();
            var layoutPlaceholder = placeholderObject.GetComponent<UnityEngine.UI.LayoutElement>();
            var layoutRestricted = restrictedObject.GetComponent<UnityEngine.UI.LayoutElement>();
            SetCanvasEnabled(canvasRestricted, layoutRestricted, show);
            SetCanvasEnabled(canvasPlaceholder, layoutPlaceholder, !show);

        } else 
        {
            restrictedObject.SetActive(show);
            placeholderObject.SetActive(!show);
        }

        if(canvasToDim != null)
        {
            // Example: with the default placeholderAlpha 0.5, the dimmed canvas sits at half
            // opacity whenever the restricted object is hidden.
            canvasToDim.alpha = (show) ? 1f : placeholderAlpha;
        }


    }

    /// <summary>
    /// Requires both a CanvasGroup and a LayoutElement on the object being toggled.
    /// </summary>
    void SetCanvasEnabled(CanvasGroup canvas, UnityEngine.UI.LayoutElement layout, bool visible)
    {
        canvas.alpha = visible? 1 : 0;
        layout.ignoreLayout = !visible;
        canvas.interactable = visible;
        canvas.blocksRaycasts = visible;
    }
}
