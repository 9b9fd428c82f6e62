using System.Globalization;
using UnityEngine;

public static class NumberToString
{
    /// <summary>
    /// Rounds to a whole number with thousands separators, e.g. 12345.6 gives "12,346".
    /// </summary>
    public static string Format(float number)
    {
        return Mathf.RoundToInt(number).ToString("N0", CultureInfo.InvariantCulture);
    }
}
