// DOTween stand-in: shortcuts for TextMesh Pro text (DOText, DOFade, DOColor) (working replacement).
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    public static partial class ShortcutExtensions
    {
        public static TweenerCore<string, string, StringOptions> DOText(this TMP_Text target, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            // richTextEnabled is handed to Plugs.Text, which never reads it.
            return Targeted(Plugs.Text(() => target.text, x => target.text = x, endValue, duration, richTextEnabled, scrambleMode, scrambleChars), target);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this TMP_Text target, Color endValue, float duration)
        {
            return Targeted(DOTween.To(() => target.color, x => target.color = x, endValue, duration), target);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this TMP_Text target, float endValue, float duration)
        {
            return Targeted(DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration), target);
        }
    }
}
