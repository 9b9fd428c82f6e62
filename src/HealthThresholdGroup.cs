/*
 * Maps a health factor to a color using an ordered list of thresholds.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "RA/Health Threshhold Group")]
public class HealthThresholdGroup : ScriptableObject
{
    [SerializeField] private HealthColorThreshhold[] healthColors;
    public HealthColorThreshhold[] HealthColors => healthColors;

    public Color GetColor(float factor)
    {
        // Returns the first entry whose percentage the factor strictly exceeds, so entries should
        // go from highest to lowest percentage. A factor at or below every threshold gets the
        // first entry's color. The array needs at least one entry.
        foreach (HealthColorThreshhold t in healthColors)
        {
            if (factor > t.percentage)
                return t.color;
        }

        return healthColors[0].color;
    }
}
