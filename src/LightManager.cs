/*
 * Tracks whether the scene's lights should be on and raises LightActivated or LightDeactivated
 * only when that answer changes. Game-manager and truck events move a day-night flag, and a
 * forced-night flag overrides it. Each change compares the answer before and after, so listeners
 * never get the same event twice in a row.
 */
using System;
using UnityEngine;

/// <summary>
/// Says when the scene's lights should burn: from the start of the night (danger time) until the
/// day is won or the truck is home; ForceNight turns them on for good (final wave).
/// </summary>
public class LightManager : GameObjectSingleton<LightManager>
{
    private RAGameManager gameManager;
    private SurvivorTruck truck;

    private bool lightActive;
    private bool forcedNight;

    public event Action LightActivated;
    public event Action LightDeactivated;

    protected override bool dontDestroyOnLoad => false;

    private void Start()
    {
        gameManager = RAGameManager.FindInstance();
        if (gameManager != null)
        {
            gameManager.DangerTimeStarted += OnDangerTimeStarted;
            gameManager.WaveStarted += OnWaveStarted;
            gameManager.GameFinished += OnGameFinished;
        }
        truck = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorTruck>();
        if (truck != null)
        {
            truck.OnArrivedAtBase += OnArrivedAtBase;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (gameManager != null)
        {
            gameManager.DangerTimeStarted -= OnDangerTimeStarted;
            gameManager.WaveStarted -= OnWaveStarted;
            gameManager.GameFinished -= OnGameFinished;
        }
        if (truck != null)
        {
            truck.OnArrivedAtBase -= OnArrivedAtBase;
        }
    }

    public bool LightShouldBeActive()
    {
        return lightActive || forcedNight;
    }

    public void ForceNight()
    {
        // The answer is captured before either flag moves, so RaiseIfChanged can compare old and
        // new states.
        bool wasActive = LightShouldBeActive();
        forcedNight = true;
        lightActive = true;
        RaiseIfChanged(wasActive);
    }

    private void OnDangerTimeStarted()
    {
        SetLightActive(true);
    }

    private void OnWaveStarted(int wave)
    {
        // A new day starts in daylight unless the night was forced.
        SetLightActive(false);
    }

    private void OnArrivedAtBase()
    {
        EndNight();
    }

    private void OnGameFinished(bool won)
    {
        EndNight();
    }

    private void EndNight()
    {
        // Ending the night clears the forced flag as well, so arriving at base or finishing the
        // game turns the lights off even after ForceNight.
        bool wasActive = LightShouldBeActive();
        forcedNight = false;
        lightActive = false;
        RaiseIfChanged(wasActive);
    }

    private void SetLightActive(bool active)
    {
        bool wasActive = LightShouldBeActive();
        lightActive = active;
        RaiseIfChanged(wasActive);
    }

    private void RaiseIfChanged(bool wasActive)
    {
        bool isActive = LightShouldBeActive();
        // Example: with forcedNight set, a wave start turns lightActive off but the answer stays
        // true, so no event fires.
        if (isActive == wasActive)
        {
            return;
        }
        if (isActive)
        {
            LightActivated?.Invoke();
        }
        else
        {
            LightDeactivated?.Invoke();
        }
    }
}
