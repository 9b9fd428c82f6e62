/*
 * Shows a date in the short date format of the current localisation culture. By default it follows
 * the daily controller, redrawing the start time of each received daily information and on
 * language changes. SetManualDate pins a given date, after which both of those updates are
 * ignored.
 */
using System;
using System.Globalization;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using RogueArchitect.Save;

public class DailyModeDateDisplay : MonoBehaviour
{
    private DailyModeController dailyController;
    private TextMeshProUGUI textField;
    private DailyModeInformation currentInformation;
    /// <summary>
    /// Set only by SetManualDate and never cleared.
    /// </summary>
    private bool manualDate = false;

    protected virtual void Awake()
    {
        textField = GetComponent<TextMeshProUGUI>();
        dailyController = GameObjectSingleton<DailyModeController>.Instance;
        dailyController.DailyInformationReceived += OnDailyInformationReceived;
        Loca.OnLanguageRefresh += LanguageRefresh;
        OnDailyInformationReceived(dailyController.CurrentDailyModeInformation);
    }

    private void OnDestroy()
    {
        Loca.OnLanguageRefresh -= LanguageRefresh;
        if (dailyController != null)
        {
            dailyController.DailyInformationReceived -= OnDailyInformationReceived;
        }
    }

    void LanguageRefresh()
    {
        OnDailyInformationReceived(dailyController.CurrentDailyModeInformation);
    }

    private void OnDailyInformationReceived(DailyModeInformation info)
    {
        if (manualDate)
        {
            return;
        }

        currentInformation = info;
        // Null information leaves the previous text as it is.
        if (currentInformation == null)
        {
            return;
        }

        DisplayDate(info.StartTime);
    }

    public void SetManualDate(System.DateTime date)
    {
        manualDate = true;
        DisplayDate(date);
    }

    private void DisplayDate(DateTime date)
    {
        var culture = LocalizationManager.CurrentCulture;
        DisplayDateWithCulture(date, culture);
    }

    public virtual void DisplayDateWithCulture(DateTime date, CultureInfo cultureInfo)
    {
        // The "d" standard format is the culture's short date pattern; subclasses can override
        // this formatting.
        textField.text = date.ToString("d", cultureInfo);
    }
}
