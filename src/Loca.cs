using System;
using I2.Loc;

/// <summary>
/// The game's text lookup over I2 Localization.
/// </summary>
public static class Loca
{
    static Loca()
    {
        LocalizationManager.OnLocalizeEvent += () => OnLanguageRefresh?.Invoke();
    }

    /// <summary>
    /// Raised after the language changed and the texts were localized again.
    /// </summary>
    public static event Action OnLanguageRefresh;

    /// <summary>
    /// The text of the key in the current language; a key without a text comes back as it is.
    /// </summary>
    public static string Get(string key)
    {
        return LocalizationManager.GetTranslation(key) ?? key;
    }

    public static bool exists(string key)
    {
        return !string.IsNullOrEmpty(key) && LocalizationManager.GetTranslation(key) != null;
    }

    public static string GetLanguageToUse()
    {
        return LocalizationManager.CurrentLanguage;
    }
}
