/*
 * Shows the remaining wave time as text and on a sun-moon bar, refreshing once per second. A
 * started wave sets the day color and runs a day loop that reads the game manager's DayProgress.
 * The danger-time event sets the night color and runs a night loop that pins the bar at 1. Won
 * waves and finished games stop the running loop, and the display also redraws whenever the game
 * manager announces a new wave time.
 */
using System;
using System.Collections;
using TMPro;

using UnityEngine;
using UnityEngine.UI;

public class GameTimeDisplay : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI waveTime;

    [SerializeField]
    private SunMoonBar sunMoonBar;

    [SerializeField]
    private Color daytimeColor;

    [SerializeField]
    private Color nighttimeColor;

    private RAGameManager gameManager;

    private string RemainingTimeString
    {
        get
        {
            return gameManager.DayProgress.ProgressRepresentation;
        }
    }

    /// <summary>
    /// Only a TimeBasedWaveProgress has a night text; any other progress type yields an empty
    /// string, which blanks the label during the night loop.
    /// </summary>
    private string RemainingNightString
    {
        get
        {
            var timeBasedProgress = (gameManager.DayProgress as TimeBasedWaveProgress);
            if (timeBasedProgress != null)
            {
                return timeBasedProgress.NightProgressRepresentation;
            }
            return string.Empty;
        }
    }

    private TimeBasedWaveProgress currentDayProgress;

    void Start()
    {
        gameManager = RAGameManager.FindInstance();
        if (gameManager != null)
        {
            gameManager.WaveStarted += InstanceOnWaveStarted;
            gameManager.WaveWon += InstanceWaveWon;
            gameManager.GameFinished += InstanceGameFinished;
            gameManager.DangerTimeStarted += InstanceOnNightTimeStarted;
        }
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.WaveStarted -= InstanceOnWaveStarted;
            gameManager.WaveWon -= InstanceWaveWon;
            gameManager.GameFinished -= InstanceGameFinished;
            gameManager.DangerTimeStarted -= InstanceOnNightTimeStarted;
            gameManager.OnNewWaveTimeSet -= RefreshTimeVisual;
        }
    }

    private void InstanceOnWaveStarted(Int32 waveNumber)
    {
        StopTimers();
        waveTime.color = daytimeColor;
        // Removing before adding keeps a single RefreshTimeVisual subscription across waves,
        // because removing a handler that is not attached does nothing.
        gameManager.OnNewWaveTimeSet -= RefreshTimeVisual;
        gameManager.OnNewWaveTimeSet += RefreshTimeVisual;
        StartCoroutine(DayTimerUpdate());
    }

    private void InstanceOnNightTimeStarted()
    {
        StopTimers();
        waveTime.color = nighttimeColor;
        StartCoroutine(NightTimerUpdate());
    }

    private void InstanceWaveWon(Int32 waveNumber)
    {
        StopTimers();
    }

    private void InstanceGameFinished(Boolean won)
    {
        StopTimers();
    }

    private void StopTimers()
    {
        // StopAllCoroutines ends whichever day or night loop is running, so a new phase never has
        // two loops writing the same label.
        StopAllCoroutines();
        if (currentDayProgress != null)
        {
            gameManager.OnNewWaveTimeSet += RefreshTimeVisual;
        }
    }

    IEnumerator DayTimerUpdate()
    {
        WaitForSeconds second = new WaitForSeconds(1.0f);
        while (true)
        {
            RefreshTimeVisual();
            yield return second;
        }
    }

    public void RefreshTimeVisual()
    {
        waveTime.text = RemainingTimeString;
        sunMoonBar.Percentage = gameManager.DayProgress.Progress;
    }

    IEnumerator NightTimerUpdate()
    {
        WaitForSeconds second = new WaitForSeconds(1.0f);
        while (true)
        {
            waveTime.text = RemainingNightString;
            sunMoonBar.Percentage = 1.0f;
            yield return second;
        }
    }
}
