/*
 * Holds run statistics as named integers. They can be overwritten, read with a fallback, exposed
 * read-only or cleared.
 */
using System.Collections.Generic;

public class RunRatingStats
{
    private readonly Dictionary<string, int> statDictionary = new Dictionary<string, int>();

    public IReadOnlyDictionary<string, int> Dictionary => statDictionary;

    public void SaveStat(string key, int value)
    {
        // Adds a new key or overwrites an existing one. A null key throws.
        if (!statDictionary.ContainsKey(key))
        {
            statDictionary.Add(key, value);
            return;
        }

        statDictionary[key] = value;
    }

    public int LoadStat(string key, int defaultValue = 0)
    {
        // Keys that were never saved read as defaultValue, which is 0 unless given.
        if (statDictionary.ContainsKey(key))
        {
            return statDictionary[key];
        }

        return defaultValue;
    }

    public void Clear()
    {
        statDictionary.Clear();
    }
}
