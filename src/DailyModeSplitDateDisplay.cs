/*
 * Shows a date split into three text fields: a two-digit day (5 becomes "05"), the month's full
 * name in the given culture's language, and the year.
 */
using System;
using System.Globalization;

using TMPro;

using UnityEngine;
public class DailyModeSplitDateDisplay : DailyModeDateDisplay
{
    [SerializeField]
    private TextMeshProUGUI dateField;
    [SerializeField]
    private TextMeshProUGUI monthField;
    [SerializeField]
    private TextMeshProUGUI yearField;

    public override void DisplayDateWithCulture(DateTime date, CultureInfo cultureInfo)
    {
        dateField.text = date.Day.ToString("D2");
        monthField.text = cultureInfo.DateTimeFormat.GetMonthName(date.Month);
        yearField.text = date.Year.ToString();
    }
}
