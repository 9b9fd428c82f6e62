/*
 * Rebuilds its entry list every time it is shown, one entry per slot that currently holds an
 * objective. The close button is wired to Close in Awake, and the three optional buttons are
 * toggled by separate calls.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full overview of the running objectives; its reward, new and skip buttons are shown only where
/// the opener allows them, and closing it runs the opener's callback once.
/// </summary>
public class ObjectiveOverViewUI : MonoBehaviour
{
    [SerializeField] private ObjectiveSystem objectiveSystem;
    [SerializeField] private GameObject panel;
    [SerializeField] private Transform entryParent;
    [SerializeField] private ObjectiveProgressUIInstance entryPrefab;
    [SerializeField] private GameObject rewardCollectionButton;
    [SerializeField] private GameObject newButton;
    [SerializeField] private GameObject skipButton;
    [SerializeField] private Button closeButton;

    /// <summary>
    /// Cleared before it is invoked, so each callback runs at most once, even if the callback
    /// itself closes the panel again.
    /// </summary>
    private Action closeCallback;

    public bool Visible { get; private set; }

    private void Awake()
    {
        if (closeButton != null)
        {
            closeButton.onClick.AddListener(Close);
        }
    }

    public void SetRewardCollectionEnabled(bool enabled)
    {
        setShown(rewardCollectionButton, enabled);
    }

    public void SetNewEnabled(bool enabled)
    {
        setShown(newButton, enabled);
    }

    public void SetSkipEnabled(bool enabled)
    {
        setShown(skipButton, enabled);
    }

    public void ClearCloseCallback()
    {
        closeCallback = null;
    }

    public void SetVisiblity(bool visible)
    {
        Visible = visible;
        if (panel != null)
        {
            panel.SetActive(visible);
        }
        // Hiding only deactivates the panel; the old entries stay until the next show rebuilds
        // them.
        if (visible)
        {
            rebuild();
        }
    }

    public void Close()
    {
        SetVisiblity(false);
        var callback = closeCallback;
        closeCallback = null;
        callback?.Invoke();
    }

    private void rebuild()
    {
        if (entryParent == null || entryPrefab == null)
        {
            return;
        }
        // Destroy is deferred to the end of the frame, so the new entries sit alongside the old
        // ones until then.
        foreach (Transform child in entryParent)
        {
            Destroy(child.gameObject);
        }
        var slots = objectiveSystem != null ? objectiveSystem.CurrentObjectiveSlots : null;
        if (slots == null)
        {
            return;
        }
        foreach (var slot in slots)
        {
            // Slots with no current objective get no entry; each entry subscribes to its slot in
            // Setup and follows later changes itself.
            if (slot.CurrentObjective == null)
            {
                continue;
            }
            Instantiate(entryPrefab, entryParent).Setup(slot);
        }
    }

    private static void setShown(GameObject target, bool shown)
    {
        if (target != null)
        {
            target.SetActive(shown);
        }
    }
}
