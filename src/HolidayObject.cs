/*
 * Decides whether the current UTC date falls inside a yearly window that starts at
 * startMonth/startDay and lasts durationInDays, with the end instant included.
 */
using System;
using UnityEngine;

public class HolidayObject : ScriptableObject
{
    [SerializeField]
    private int startDay;
    [SerializeField]
    private int startMonth;
    [SerializeField]
    private int durationInDays;

    public int StartDay => startDay;
    public int StartMonth => startMonth;
    public int DurationInDays => durationInDays;

    public bool HoldiaySpecialValid()
    {
        DateTime now = DateTime.UtcNow;
        DateTime start = new DateTime(now.Year, startMonth, startDay);
        // Falling back to last year's start lets a window cross the year change: a late-December
        // start checked in early January is measured from the previous year.
        if (start > now)
        {
            start = start.AddYears(-1);
        }
        DateTime end = start.AddDays(durationInDays);

        return now >= start && now <= end;
    }
}
