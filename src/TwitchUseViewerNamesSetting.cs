using UnityEngine;

/// <summary>
/// Whether new survivors are named after chat viewers, kept in the player prefs.
/// </summary>
public static class TwitchUseViewerNamesSetting
{
    private const string PrefsKey = "twitch_use_viewer_names";

    public static bool Active
    {
        get => PlayerPrefs.GetInt(PrefsKey, 1) == 1;
        set => PlayerPrefs.SetInt(PrefsKey, value ? 1 : 0);
    }
}
