// DOTween stand-in: shortcuts for UI targets (Graphic, Image, CanvasGroup, RectTransform, ScrollRect) (working replacement).
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static partial class ShortcutExtensions
    {
        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Targeted(DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration), target);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration)
        {
            return Targeted(DOTween.To(() => target.color, x => target.color = x, endValue, duration), target);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
        {
            return Targeted(DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration), target);
        }

        public static Tweener DOBlendableColor(this Graphic target, Color endValue, float duration)
        {
            return Targeted(BlendableColor(() => target.color, x => target.color = x, endValue, duration), target);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Image target, Color endValue, float duration)
        {
            return Targeted(DOTween.To(() => target.color, x => target.color = x, endValue, duration), target);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration)
        {
            return Targeted(DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration), target);
        }

        public static Tweener DOBlendableColor(this Image target, Color endValue, float duration)
        {
            return Targeted(BlendableColor(() => target.color, x => target.color = x, endValue, duration), target);
        }

        public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image target, float endValue, float duration)
        {
            endValue = Mathf.Clamp01(endValue);
            return Targeted(DOTween.To(() => target.fillAmount, x => target.fillAmount = x, endValue, duration), target);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            var t = DOTween.To(() => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration);
            t.plugOptions.snapping = snapping;
            return Targeted(t, target);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            var t = DOTween.To(() => target.sizeDelta, x => target.sizeDelta = x, endValue, duration);
            t.plugOptions.snapping = snapping;
            return Targeted(t, target);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOPivot(this RectTransform target, Vector2 endValue, float duration)
        {
            return Targeted(DOTween.To(() => target.pivot, x => target.pivot = x, endValue, duration), target);
        }

        public static Tweener DONormalizedPos(this ScrollRect target, Vector2 endValue, float duration, bool snapping = false)
        {
            var t = DOTween.To(() => target.normalizedPosition, x => target.normalizedPosition = x, endValue, duration);
            t.plugOptions.snapping = snapping;
            return Targeted(t, target);
        }
    }
}
