/*
 * Time-gated TV button that saves the last successful watch as UTC ticks under one fixed save key.
 * It becomes usable again once the ScriptableDuration has elapsed since then. A missing key reads
 * as tick 0, so a fresh save counts as finished. During the cooldown the button is disabled and
 * hidden through shouldHide while a countdown is shown.
 */
using System;
using PS.SaveX;
using UnityEngine;
using UnityEngine.UI;

public class TimeBasedWatcherButton : AbstractTvWatcherButton
{
    private const string persistencyKey = "last_timed_watcher_button_time";
    [SerializeField] private string             buttonId;
    [SerializeField] private ScriptableDuration timeSpan;
    [SerializeField] private Text               coolDownTime;

    [SerializeField] private GameObject[] additionalObjectsToActivateWhenAvailable;

    private bool AllowedToWatchTv
    {
        get
        {
            return timeSpan.DurationFinished(SaveFactory.SaveFile.GetLong(persistencyKey, 0));
        }
    }

    private void Start()
    {
        setVisibilityOfAdditionalObjects(AllowedToWatchTv);
    }

    private void setVisibilityOfAdditionalObjects(bool visible)
    {
        foreach (var additionalObject in additionalObjectsToActivateWhenAvailable)
        {
            additionalObject.SetActive(visible);
        }
    }
    private void Update()
    {
        if (!AllowedToWatchTv)
        {
            this.button.enabled = false;
            this.coolDownTime.gameObject.SetActive(true);
            // Example: 125.4 remaining seconds shows as 02:05.
            TimeSpan ts = TimeSpan.FromSeconds(timeSpan.RemainingSeconds(SaveFactory.SaveFile.GetLong(persistencyKey, 0)));
            
            string remainingTime = $"{ts.Minutes:00}:{ts.Seconds:00}";
            coolDownTime.text = remainingTime;
            return;
        }
        this.coolDownTime.gameObject.SetActive(false);
        this.button.enabled = true;
    }

    protected override string callerId()
    {
        return "timebased";
    }

    protected override void watchingComplete()
    {
        //watched success cleanup
        SaveFactory.SaveFile.SetLong(persistencyKey, ScriptableDuration.NowTicks);
        SaveFactory.SaveFile.Save();
        // Right after saving, the cooldown has just started, so with a positive duration the extra
        // objects are switched off.
        setVisibilityOfAdditionalObjects(AllowedToWatchTv);
    }

    protected override bool shouldHide()
    {
        return !AllowedToWatchTv;
    }
}
