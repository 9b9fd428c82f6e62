using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An icon on a button: highlighted when its button is selected (controller or hover), selected
/// when it is pressed, deselected when the selection leaves it. The SelectableIconEvents on the
/// button forwards those events here.
/// </summary>
public abstract class AbstractSelectableIcon : MonoBehaviour
{
    /// <summary>
    /// Where info bubbles and pointers attach to this icon.
    /// </summary>
    public Transform bubbleAnchorPoint;

    private Button myButton;
    public Button MyButton
    {
        get
        {
            if (myButton == null)
            {
                myButton = GetComponentInChildren<Button>(true);
            }
            return myButton;
        }
    }

    private bool selectable = true;

    /// <summary>
    /// A non-selectable icon ignores input and its button is not interactable.
    /// </summary>
    public bool Selectable
    {
        get => selectable;
        set
        {
            selectable = value;
            if (MyButton != null)
            {
                MyButton.interactable = value;
            }
        }
    }

    protected virtual void Awake()
    {
        if (bubbleAnchorPoint == null)
        {
            bubbleAnchorPoint = transform;
        }

        if (MyButton != null && MyButton.GetComponent<SelectableIconEvents>() == null)
        {
            MyButton.gameObject.AddComponent<SelectableIconEvents>();
        }
    }

    public abstract void Select();

    public abstract void Highlight();

    public abstract void Deselect();

    /// <summary>
    /// Redraws the icon from its data, e.g. after an upgrade.
    /// </summary>
    public virtual void Refresh()
    {
    }
}
