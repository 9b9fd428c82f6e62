/*
 * Shows a "new" badge once a tool is first found, and removes it when the workshop panel opens or
 * the game starts. If a tool was already found when the badge wakes, it is destroyed at once.
 * Otherwise it hides and waits for the tool event before it subscribes to the GUI and panel
 * events.
 */
using System;
using UnityEngine;

public class WorkshopNewBadge : MonoBehaviour
{
    [SerializeField] private FoundOneToolRatable ratable;

    private GUIStateManager guiStateManager;
    private WorkshopPanel workshopPanel;

    private void Awake()
    {
        if (ratable.Count <= 0)
        {
            ratable.OnToolFound += OnToolFound;
            gameObject.SetActive(false);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        // Each handler is removed only if it was subscribed; the GUI and panel handlers exist only
        // after OnToolFound.
        if (ratable != null) ratable.OnToolFound -= OnToolFound;
        if (guiStateManager != null) guiStateManager.OnStateChange -= OnGuiStateChange;
        if (workshopPanel != null) workshopPanel.OnOpenStateChanged -= OnWorkshopPanelStateChanged;
    }

    private void OnToolFound()
    {
        gameObject.SetActive(true);
        guiStateManager = GameObjectSingleton<GUIStateManager>.Instance;
        guiStateManager.OnStateChange += OnGuiStateChange;
        workshopPanel = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<WorkshopPanel>();
        workshopPanel.OnOpenStateChanged += OnWorkshopPanelStateChanged;
    }

    private void OnWorkshopPanelStateChanged(bool open)
    {
        if (open) Destroy(gameObject);
    }

    private void OnGuiStateChange(GUIState state)
    {
        if (state == GUIState.GoingToGame || state == GUIState.Game) Destroy(gameObject);
    }
}
