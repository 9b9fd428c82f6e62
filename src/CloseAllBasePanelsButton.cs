using UnityEngine;

/// <summary>
/// Closes every open base panel (inventories and pickers), from its button or when another panel
/// takes over the base screen.
/// </summary>
public class CloseAllBasePanelsButton : MonoBehaviour
{
    [SerializeField]
    private AbstractInventoryPanel[] panels;

    public void HandlePress()
    {
        if (panels == null)
        {
            return;
        }
        foreach (AbstractInventoryPanel panel in panels)
        {
            if (panel != null && panel.IsExpanded)
            {
                panel.ClosePanel(false);
            }
        }
    }
}
