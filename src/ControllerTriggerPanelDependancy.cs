/*
 * Blocks the trigger on the same object unless every panel in panelsMustBeClosed is closed and
 * every panel in panelsMustBeOpened is open. The check runs at Start and again on each open-state
 * change of those panels. The result is applied one frame later through a coroutine, and only when
 * it differs from the current blocked state.
 */
using System.Collections;
using UnityEngine;

public class ControllerTriggerPanelDependancy : MonoBehaviour {

    private AbstractControllerTrigger trigger;

    [SerializeField]
    private AbstractExpandablePanel[] panelsMustBeClosed;
    [SerializeField]
    private AbstractExpandablePanel[] panelsMustBeOpened;    

    private bool ignoring;

    private void Start() {
        trigger = GetComponent<AbstractControllerTrigger>();

        // With no trigger present, no panel events are hooked and the component does nothing.
        if (trigger == null) {
            return;
        }

        foreach (var panel in panelsMustBeClosed) {
            panel.OnOpenStateChanged += OnPanelStateChanged;
        }
        
        foreach (var panel in panelsMustBeOpened) {
            panel.OnOpenStateChanged += OnPanelStateChanged;
        }

        CheckIfValid();
    }

    private void OnDestroy()
    {
        foreach (var panel in panelsMustBeClosed)
        {
            if (panel != null)
            {
                panel.OnOpenStateChanged -= OnPanelStateChanged;
            }
        }

        foreach (var panel in panelsMustBeOpened)
        {
            if (panel != null)
            {
                panel.OnOpenStateChanged -= OnPanelStateChanged;
            }
        }
    }

    private void OnPanelStateChanged(bool open) {
        CheckIfValid();
    }

    private void CheckIfValid() {
        bool valid = true;

        foreach (var panel in panelsMustBeClosed) {
            if (panel.IsExpanded) {
                valid = false;
            }
        }
        
        foreach (var panel in panelsMustBeOpened) {
            if (!panel.IsExpanded) {
                valid = false;
            }
        }

        // Coroutines cannot start on an inactive object, so while inactive the check is dropped
        // and the blocked state keeps its last value until the next panel event.
        if(gameObject.activeInHierarchy)
        {
            StartCoroutine(DefferedInputIgnoreUpdate(valid));
        }
    }

    /// <summary>
    /// Each coroutine applies the validity captured when it was started, so several changes within
    /// one frame are all applied after the wait.
    /// </summary>
    private IEnumerator DefferedInputIgnoreUpdate(bool valid)
    {
    
        // Wait one frame
        yield return null;

        // Comparing with the previous value keeps the set changes to real transitions.
        bool wasIgnoring = ignoring;
        ignoring = !valid;
    
        if (ignoring != wasIgnoring)
        {
            if (ignoring)
            {
                trigger.IgnoreInputRequests.Add(this);
            }
            else
            {
                trigger.IgnoreInputRequests.Remove(this);
            }
        }
    }
}
