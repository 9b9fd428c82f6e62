/*
 * Shows this object as a marker for a daily run the player has not looked at yet, and hides it
 * once the daily panel opens. Start loads the last seen date from the encrypted save, subscribes
 * to the panel's open changes and to the controller's information event, and then replays the
 * current information. When the panel opens, the current run's start date is stored as seen, saved
 * to disk, and the marker is hidden.
 */
using System;

using UnityEngine;
using RogueArchitect.Save;

public class DailyModeNewNotification : MonoBehaviour
{

    private DailyModePanel dailyPanel;
    private DailyModeController dailyController;
    private DailyModeInformation currentInformation;

    private DateTime lastSeenDate;

    private void Start()
    {
        // If parsing fails, including when nothing was saved, lastSeenDate stays
        // DateTime.MinValue, so any real start date counts as unseen.
        _ = DateTime.TryParse(PS.SaveX.SaveFactory.CryptedSaveFile.GetString("LastDailyMode", ""), out lastSeenDate);

        dailyPanel = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<DailyModePanel>();
        dailyPanel.OnOpenStateChanged += OnDailyPanelStateChanged;

        // The marker starts hidden, and the replay below shows it again if today's run is unseen.
        // The event handlers keep working while the object is inactive.
        gameObject.SetActive(false);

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

        if (dailyPanel != null)
        {
            dailyPanel.OnOpenStateChanged -= OnDailyPanelStateChanged;
        }
    }

    private void OnDailyInformationReceived(DailyModeInformation info)
    {
        currentInformation = info;
        gameObject.SetActive(false);

        if (currentInformation == null)
        {
            return;
        }

        // Only calendar days are compared. A stored day one day before the start day shows the
        // marker, while a different time on the same day does not.
        if (lastSeenDate.Date != info.StartTime.Date)
        {
            gameObject.SetActive(true);
        }
    }

    private void OnDailyPanelStateChanged(bool open)
    {
        if (open)
        {
            SetTodaysRunAsSeen();
        }
    }

    private void SetTodaysRunAsSeen()
    {
        if (currentInformation == null)
        {
            return;
        }

        if (lastSeenDate.Date == currentInformation.StartTime.Date)
        {
            return;
        }

        // Only the date part is kept. ToString and the TryParse in Start both use the current
        // culture, so the value written here can be read back there.
        lastSeenDate = currentInformation.StartTime.Date;

        PS.SaveX.SaveFactory.CryptedSaveFile.SetString("LastDailyMode", lastSeenDate.ToString());
        PS.SaveX.SaveFactory.CryptedSaveFile.Save();

        gameObject.SetActive(false);
    }
}
