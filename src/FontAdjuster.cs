/*
 * Sets the order of two fallback fonts on each configured TMP font whenever the language changes.
 * Languages listed in plainFontLanguages put the plain fallback first, and all others put the
 * pixel one first. It subscribes in Start, applies once right away, and unsubscribes in OnDestroy.
 */
using System.Linq;
using TMPro;
using UnityEngine;

public class FontAdjuster : MonoBehaviour
{
    [SerializeField]
    private FontSwapSetting[] settings;
    [SerializeField]
    private string[] plainFontLanguages;

    private void Start()
    {
        Loca.OnLanguageRefresh += OnLanguageRefresh;
        OnLanguageRefresh();
    }

    private void OnDestroy()
    {
        Loca.OnLanguageRefresh -= OnLanguageRefresh;
    }

    void OnLanguageRefresh()
    {
        var language = Loca.GetLanguageToUse();
        var usePixel = !plainFontLanguages.Contains(language);
        SetPixelFont(usePixel);
    }

    void SetPixelFont(bool usePixelFont) {
        foreach (FontSwapSetting s in settings) {
            // Both slots are written each time, so each source font needs a fallback table with at
            // least two entries.
            s.sourceFont.fallbackFontAssetTable[0] = usePixelFont ? s.pixelFallbackFont : s.plainFallbackFont;
            s.sourceFont.fallbackFontAssetTable[1] = !usePixelFont ? s.pixelFallbackFont : s.plainFallbackFont;
        }
    }

    [System.Serializable]
    public struct FontSwapSetting {
        public TMP_FontAsset sourceFont;
        public TMP_FontAsset pixelFallbackFont;
        public TMP_FontAsset plainFallbackFont;
    }
}
