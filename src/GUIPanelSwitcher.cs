/*
 * Hides every listed panel, then shows the given one, which need not be in the list.
 */
using UnityEngine;

public class GUIPanelSwitcher : MonoBehaviour
{
    [SerializeField] private GameObject[] GUIPanels;

    public void SwitchPanels(GameObject panel)
    {
        foreach (var guiPanel in GUIPanels)
            guiPanel.SetActive(false);
        
        panel.SetActive(true);
    }
}
