/*
 * Returns the current Unix time in seconds, including the fractional part.
 */
using System;

public class UnixTime
{
    public static double getUnixTimestamp()
    {
        var epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        return (DateTime.UtcNow - epochStart).TotalSeconds;
    }
}
