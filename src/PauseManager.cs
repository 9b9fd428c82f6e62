using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pauses the game by setting the time scale to zero while the player's pause is on or any object
/// holds a pause request, and restores the previous time scale when both are gone.
/// </summary>
public class PauseManager : GameObjectSingleton<PauseManager>
{
    private readonly HashSet<object> pauseRequests = new HashSet<object>();

    private bool playerPaused;
    private bool paused;
    private float timeScaleBeforePause = 1f;

    public bool Paused => paused;

    /// <summary>
    /// While set, the player cannot open or close the pause (requests still work).
    /// </summary>
    public bool DisabledPausing { get; set; }

    /// <summary>
    /// Open panels that keep the pause button from working; each panel adds and removes one.
    /// </summary>
    public int TemporaryPauseBlockers { get; set; }

    public bool CanPlayerPause => !DisabledPausing && TemporaryPauseBlockers <= 0;

    public event Action<bool> OnPauseStateChanged;

    public void RequestPause(object requester)
    {
        if (requester == null)
        {
            return;
        }
        pauseRequests.Add(requester);
        UpdatePauseState();
    }

    public void RemovePauseRequest(object requester)
    {
        if (requester == null)
        {
            return;
        }
        if (pauseRequests.Remove(requester))
        {
            UpdatePauseState();
        }
    }

    public void SetPaused(bool pause)
    {
        playerPaused = pause;
        UpdatePauseState();
    }

    /// <summary>
    /// The player's pause button: only while pausing is allowed.
    /// </summary>
    public bool TogglePause()
    {
        if (!CanPlayerPause)
        {
            return false;
        }
        SetPaused(!playerPaused);
        return true;
    }

    private void UpdatePauseState()
    {
        bool shouldPause = playerPaused || pauseRequests.Count > 0;
        if (shouldPause == paused)
        {
            return;
        }

        paused = shouldPause;
        if (paused)
        {
            timeScaleBeforePause = Time.timeScale > 0f ? Time.timeScale : 1f;
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = timeScaleBeforePause;
        }
        OnPauseStateChanged?.Invoke(paused);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (paused)
        {
            Time.timeScale = timeScaleBeforePause;
        }
    }
}
