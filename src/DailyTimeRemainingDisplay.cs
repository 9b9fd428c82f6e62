/*
 * Each frame, while information exists and the assigned panel (if any) is expanded, shows the time
 * left until the daily run ends, using the localized baseString format. The text is empty when
 * today's UTC date differs from the run's start date. The dates come from the controller's
 * information event and its replayed current value.
 */
using System;

using TMPro;

using UnityEngine;
using RogueArchitect.Save;

public class DailyTimeRemainingDisplay : MonoBehaviour
{
    [SerializeField]
    private AbstractExpandablePanel panel;
    [SerializeField]
    private string baseString;

    private DailyModeController dailyController;

    private TextMeshProUGUI textField;

    private DailyModeInformation currentInformation;

    /// <summary>
    /// Recomputed every frame in Update.
    /// </summary>
    public bool validDate;
    private DateTime serverDate;
    private DateTime serverEndDate;
    private DateTime localUniversal;
    private TimeSpan timeRemaining;

    private void Start()
    {
        textField = GetComponent<TextMeshProUGUI>();
        dailyController = GameObjectSingleton<DailyModeController>.Instance;
        dailyController.DailyInformationReceived += OnDailyInformationReceived;
        OnDailyInformationReceived(dailyController.CurrentDailyModeInformation);
    }

    private void OnDestroy()
    {
        if (dailyController != null)
        {
            dailyController.DailyInformationReceived -= OnDailyInformationReceived;
        }
    }

    private void OnDailyInformationReceived(DailyModeInformation info)
    {
        currentInformation = info;
        // With null information the old dates are kept, but Update stops refreshing, so the last
        // text stays on screen.
        if (currentInformation == null)
        {
            return;
        }

        serverDate = currentInformation.StartTime;
        serverEndDate = currentInformation.EndTime;
    }

    private void Update()
    {
        if (currentInformation == null)
        {
            return;
        }

        if (panel != null && !panel.IsExpanded)
        {
            return;
        }

        localUniversal = DateTime.UtcNow;
        // Compares the UTC date of now with StartTime's day, month and year as they are stored.
        validDate = localUniversal.Day == serverDate.Day && localUniversal.Month == serverDate.Month && localUniversal.Year == serverDate.Year;
        timeRemaining = serverEndDate - localUniversal;

        RefreshDisplay();
    }

    private void RefreshDisplay()
    {
        if (validDate)
        {
            // TimeSpan.Hours leaves out whole days, and minutes are padded to two digits. For
            // example, 2 hours 5 minutes shows "2:05".
            string time = timeRemaining.Hours + ":" + timeRemaining.Minutes.ToString("00");
            textField.text = string.Format(Loca.Get(baseString), time);
        }
        else
        {
            textField.text = "";
        }
    }
}
