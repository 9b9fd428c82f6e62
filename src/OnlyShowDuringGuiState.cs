/*
 * Subscribes to the GUIStateManager singleton in Awake, applies the current state right away, and
 * then activates or deactivates the target on every state change; the target defaults to this
 * object.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Shows its object only while the interface is in one of the given GUI states.
/// </summary>
public class OnlyShowDuringGuiState : MonoBehaviour
{
    [SerializeField]
    private GUIState[] states = { GUIState.Base };

    [SerializeField]
    private GameObject target;

    private GUIStateManager guiStateManager;

    public bool isBeingShown { get; private set; }

    private void Awake()
    {
        if (target == null)
        {
            target = gameObject;
        }
        guiStateManager = GameObjectSingleton<GUIStateManager>.Instance;
        guiStateManager.OnStateChange += OnStateChange;
        OnStateChange(guiStateManager.CurrentState);
    }

    private void OnDestroy()
    {
        if (guiStateManager != null)
        {
            guiStateManager.OnStateChange -= OnStateChange;
        }
    }

    private void OnStateChange(GUIState state)
    {
        // The handler is subscribed in Awake and removed only in OnDestroy, so it keeps running
        // while this object is hidden and can show it again.
        isBeingShown = states.Contains(state);
        target.SetActive(isBeingShown);
    }
}
