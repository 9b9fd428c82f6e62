using UnityEngine;

/// <summary>
/// Whether the Twitch chat integration is switched on, kept in the player prefs.
/// </summary>
public static class TwitchSetting
{
    private const string PrefsKey = "twitch_active";

    public static bool Active
    {
        get => PlayerPrefs.GetInt(PrefsKey, 0) == 1;
        set => PlayerPrefs.SetInt(PrefsKey, value ? 1 : 0);
    }
}
