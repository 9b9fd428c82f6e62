/*
 * Two main menu checks: switching the localization language rewires the fallback table of the
 * first FontAdjuster setting and, once reloaded, the title's line spacing; and the scaling
 * settings window takes its sections' height until the screen limits it.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SettingsTests : EngineTest
    {
        [Fact]
        public void ChoosingALanguageSwapsTheFontsAndLineSpacing()
        {
            LocalizationManager.CurrentLanguage = "English";
            Load("Main Menu");
            var font = ((FontAdjuster.FontSwapSetting[])Start.Fields.Get(Find<FontAdjuster>(), "settings"))[0];
            Assert.Same(font.pixelFallbackFont, font.sourceFont.fallbackFontAssetTable[0]);

            // Japanese puts the plain fallback first and the pixel one second without a reload;
            // the line spacing is checked only after the next reload.
            LocalizationManager.CurrentLanguage = "Japanese";
            Assert.Same(font.plainFallbackFont, font.sourceFont.fallbackFontAssetTable[0]);
            Assert.Same(font.pixelFallbackFont, font.sourceFont.fallbackFontAssetTable[1]);

            Load("Main Menu");
            var title = Find<AdjustLineSpacingForLanguage>().GetComponent<TMP_Text>();
            Assert.Equal(20f, title.lineSpacing);
            Assert.Equal(2f, title.margin.y);
        }

        [Fact]
        public void SettingsWindowFollowsItsSectionsWithinTheScreen()
        {
            Load("Main Menu");
            EngineLoop.Step(EngineLoop.FrameTime);
            var window = Find<ScalingSettingsWindow>().GetComponent<RectTransform>();
            // The sum of the sections, 300 + 400 + 120 = 820.
            Assert.Equal(300f + 400f + 120f, window.sizeDelta.y);

            Find<CanvasScaler>().referenceResolution = new Vector2(1280f, 720f);
            EngineLoop.Step(EngineLoop.FrameTime);
            // At a 720 reference height the window is limited to 720 minus 100 on each side, 520.
            Assert.Equal(720f - 2 * 100f, window.sizeDelta.y);
        }
    }
}
