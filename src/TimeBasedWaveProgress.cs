/*
 * Measures a wave's day phase against the game clock: StartWaveProgress stamps the start time, and
 * every other property is derived from Time.time minus that stamp. Progress gives the share of the
 * day used, ProgressRepresentation counts down to the day's end, and NightProgressRepresentation
 * counts up once the day is over, both as mm:ss.
 */
using System;
using UnityEngine;

public class TimeBasedWaveProgress : IWaveProgress
{
    private float standardDayLength;
    private float waveStartTime;

    public TimeBasedWaveProgress(float standardDayLength)
    {
        StandardDayLength = standardDayLength;
    }

    public float PassedTime
    {
        // Before StartWaveProgress is called the stamp is 0, so this equals Time.time.
        get { return Time.time - waveStartTime; }
    }

    private float RemainingTime
    {
        get { return StandardDayLength - PassedTime; }
    }
    
    private float NightTimeElapsed
    {
        get
        {
            // Zero during the day; with a 120 s day and 150 s passed, this gives 30 s of night.
            return Mathf.Clamp(PassedTime - StandardDayLength, 0f,float.PositiveInfinity);
        }
    }

    public void StartWaveProgress()
    {
        waveStartTime = Time.time;
    }

    public void Cleanup()
    {
    }

    public float Progress
    {
        // Not clamped: 30 of 120 s gives 0.25, and the value passes 1 once night starts.
        get { return PassedTime / StandardDayLength; }
    }

    public string ProgressRepresentation
    {
        get { return FormatTime(RemainingTime); }
    }
    
    public string NightProgressRepresentation
    {
        get { return FormatTime(NightTimeElapsed); }
    }

    public float StandardDayLength
    {
        get { return standardDayLength; }
        set { standardDayLength = value; }
    }

    private string FormatTime(float seconds)
    {
        TimeSpan time = TimeSpan.FromSeconds(seconds);

        // Don't show negative time.
		if (time.TotalSeconds <= 0)
        {
            time = TimeSpan.FromSeconds(0);
        }

        // Only the minute and second components are shown, so hours drop out and fractions are
        // truncated: 3725.8 s prints 02:05.
        return string.Format("{0:d2}:{1:d2}", time.Minutes, time.Seconds);
    }
}
