/*
 * Shows obj while its button is selected or under the pointer. Selection takes precedence, so
 * hover changes are ignored while selected and pointer exit never hides a selected highlight.
 * Enabling resets it to hidden and unselected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ImageSwapButtonAnimation : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private GameObject obj;
    private Button button;
    private bool selected;

    void OnEnable()
    {
        button = GetComponent<Button>();
        obj.SetActive(false);
        selected = false;
    }

    public void OnSelect(BaseEventData eventData)
    {
        obj.SetActive(true);
        selected = true;
    }

    public void OnDeselect(BaseEventData eventData)
    {
        obj.SetActive(false);
        selected = false;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!selected)
        {
            obj.SetActive(true);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!selected)
        {
            obj.SetActive(false);
        }
    }
}
