using UnityEngine;

public static class IntExtensions {

    /// <summary>
    /// Maps the value from min1..max1 to min2..max2 and rounds it.
    /// </summary>
    public static int MapRange(this int value, int min1, int max1, int min2, int max2) {
        // The float cast avoids integer division: 3 in 0..4 to 0..10 is 7.5, which rounds to 8.
        return Mathf.RoundToInt((value - min1) / ((float)max1 - min1) * (max2 - min2) + min2);
    }
}
