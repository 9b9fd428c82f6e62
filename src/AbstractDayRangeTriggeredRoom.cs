using System;
using UnityEngine;

/// <summary>
/// Base of rooms that count the days (won waves) since their last effect and trigger it once the
/// truck is back at the base and enough days have passed.
/// </summary>
public abstract class AbstractDayRangeTriggeredRoom : MonoBehaviour
{
    [SerializeField] private int daysNeededToPass = 1;

    protected RAGameManager gameManager;
    protected SurvivorTruck bus;

    private int currentDaysPassed;

    public event Action<int> OnCurrentDaysPassedUpdated;

    public virtual int DaysNeededToPass => daysNeededToPass;

    public int CurrentDaysPassed
    {
        get => currentDaysPassed;
        protected set
        {
            currentDaysPassed = value;
            OnCurrentDaysPassedUpdated?.Invoke(currentDaysPassed);
        }
    }

    /// <summary>
    /// A repeating room starts counting again after each trigger.
    /// </summary>
    protected virtual bool Repeating => true;

    private bool started;

    protected virtual void Start()
    {
        gameManager = RAGameManager.FindInstance();
        bus = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorTruck>();
        started = true;
        subscribe();
    }

    protected virtual void OnEnable()
    {
        // Before Start the references are not resolved yet; Start subscribes then.
        if (started)
        {
            subscribe();
        }
    }

    protected virtual void OnDisable()
    {
        if (gameManager != null)
        {
            gameManager.WaveWon -= OnWaveWon;
        }

        if (bus != null)
        {
            bus.OnArrivedAtBase -= AfterBusExit;
        }
    }

    private void subscribe()
    {
        gameManager.WaveWon += OnWaveWon;
        bus.OnArrivedAtBase += AfterBusExit;
    }

    private void OnWaveWon(int wave)
    {
        IncreaseDaysPassed();
        AfterWaveFinished();
    }

    protected virtual void IncreaseDaysPassed()
    {
        CurrentDaysPassed++;
    }

    protected virtual void AfterWaveFinished()
    {
    }

    /// <summary>
    /// Called when the truck is back at the base; rooms call CheckTrigger from here.
    /// </summary>
    protected abstract void AfterBusExit();

    protected abstract void DoTrigger();

    protected virtual void AfterTriggerCheck()
    {
    }

    protected void CheckTrigger()
    {
        if (CurrentDaysPassed >= DaysNeededToPass)
        {
            DoTrigger();
            if (Repeating)
            {
                CurrentDaysPassed = 0;
            }
        }

        AfterTriggerCheck();
    }
}
