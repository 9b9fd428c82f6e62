using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Sits on an icon's button and forwards the event system's events to the icon: select and hover
/// highlight it, deselect and leaving it deselect it, click and submit select it.
/// </summary>
public class SelectableIconEvents : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, ISubmitHandler
{
    private AbstractSelectableIcon icon;

    private AbstractSelectableIcon Icon
    {
        get
        {
            if (icon == null)
            {
                icon = GetComponentInParent<AbstractSelectableIcon>();
            }
            return icon;
        }
    }

    private bool Accepts => isActiveAndEnabled && Icon != null && Icon.Selectable;

    public void OnSelect(BaseEventData eventData)
    {
        if (Accepts)
        {
            Icon.Highlight();
        }
    }

    public void OnDeselect(BaseEventData eventData)
    {
        if (Icon != null)
        {
            Icon.Deselect();
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!Accepts)
        {
            return;
        }
        // Hovering selects the button, so mouse and controller go through the same highlight; a
        // button still selected from before is highlighted again.
        if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != gameObject)
        {
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
        else
        {
            Icon.Highlight();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!isActiveAndEnabled)
        {
            return;
        }
        if (EventSystem.current != null)
        {
            if (EventSystem.current.currentSelectedGameObject == gameObject)
            {
                EventSystem.current.SetSelectedGameObject(null);
            }
        }
        else if (Icon != null)
        {
            Icon.Deselect();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData != null && eventData.button != PointerEventData.InputButton.Left)
        {
            return;
        }
        if (Accepts)
        {
            Icon.Select();
        }
    }

    public void OnSubmit(BaseEventData eventData)
    {
        if (Accepts)
        {
            Icon.Select();
        }
    }
}
