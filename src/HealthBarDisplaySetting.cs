using System;
using UnityEngine;

/// <summary>
/// The player's choice of how survivor health bars show, kept in the player prefs by its name.
/// </summary>
public static class HealthBarDisplaySetting
{
    private const string PrefsKey = "health_bar_display";

    public static event Action<SurvivorHealthBarMode> OnModeUpdated;

    public static SurvivorHealthBarMode currentMode
    {
        get
        {
            return Enum.TryParse(PlayerPrefs.GetString(PrefsKey, SurvivorHealthBarMode.health_compact.ToString()), out SurvivorHealthBarMode mode)
                ? mode
                : SurvivorHealthBarMode.health_compact;
        }
        set
        {
            PlayerPrefs.SetString(PrefsKey, value.ToString());
            OnModeUpdated?.Invoke(value);
        }
    }
}
