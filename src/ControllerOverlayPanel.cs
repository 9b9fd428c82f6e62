/*
 * Inventory panel with no items or info bubble, so those hooks do nothing. Cancelling closes it,
 * and closing also collapses it, instantly when asked.
 */
using UnityEngine;

public class ControllerOverlayPanel : AbstractFadingInventoryPanel
{
    public override void GetInfoBubble()
    {
    }

    public override void DisplayBubbleForHighlightedItem()
    {
    }

    public override void PopulateWithItems()
    {
    }

    public override void HandleCancelButton()
    {
        ClosePanel();
    }

    public override void ClosePanel(bool instant = false)
    {
        base.ClosePanel(instant);
        SetPanelExpanded(false, instant, null);
    }
}
