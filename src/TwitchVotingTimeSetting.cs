using UnityEngine;

/// <summary>
/// How long a chat voting runs, in seconds, kept in the player prefs.
/// </summary>
public static class TwitchVotingTimeSetting
{
    private const string PrefsKey = "twitch_voting_time";
    private const float DefaultSeconds = 30f;
    private const float MinimumSeconds = 5f;

    public static float Seconds
    {
        get => Mathf.Max(MinimumSeconds, PlayerPrefs.GetFloat(PrefsKey, DefaultSeconds));
        set => PlayerPrefs.SetFloat(PrefsKey, Mathf.Max(MinimumSeconds, value));
    }
}
