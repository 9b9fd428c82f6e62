/// <summary>
/// Formats a float to one decimal and drops a trailing zero: 2.0f gives "2", and 2.46f gives "2.5".
/// </summary>
public static class Rounding
{
    public static string RoundNumberToString(this float num)
    {
        var roundedString = num.ToString("F1");

        return string.Format("{0:G29}", decimal.Parse(roundedString));
    }
}
