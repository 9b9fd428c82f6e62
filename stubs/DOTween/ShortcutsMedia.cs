// DOTween stand-in: shortcuts for media targets (SpriteRenderer, LineRenderer, Material, Camera, AudioSource) (working replacement).
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static partial class ShortcutExtensions
    {
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return Targeted(DOTween.To(() => target.color, x => target.color = x, endValue, duration), target);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Targeted(DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration), target);
        }

        public static Tweener DOBlendableColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return Targeted(BlendableColor(() => target.color, x => target.color = x, endValue, duration), target);
        }

        public static Tweener DOColor(this LineRenderer target, Color2 startValue, Color2 endValue, float duration)
        {
            var t = Plugs.Color2(() => startValue, x =>
            {
                target.startColor = x.ca;
                target.endColor = x.cb;
            }, endValue, duration);
            return Targeted(t, target);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Material target, Color endValue, float duration)
        {
            return Targeted(DOTween.To(() => target.color, x => target.color = x, endValue, duration), target);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Material target, float endValue, float duration)
        {
            return Targeted(DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration), target);
        }

        /// <summary>
        /// No HasProperty check is made here, so a missing property is read and written through
        /// GetFloat and SetFloat; DOTween logs a missing material property and returns null instead
        /// of a tween.
        /// </summary>
        public static TweenerCore<float, float, FloatOptions> DOFloat(this Material target, float endValue, string property, float duration)
        {
            return Targeted(DOTween.To(() => target.GetFloat(property), x => target.SetFloat(property, x), endValue, duration), target);
        }

        public static int DOKill(this Material target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static TweenerCore<float, float, FloatOptions> DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return Targeted(DOTween.To(() => target.orthographicSize, x => target.orthographicSize = x, endValue, duration), target);
        }

        public static TweenerCore<float, float, FloatOptions> DOFade(this AudioSource target, float endValue, float duration)
        {
            endValue = Mathf.Clamp01(endValue);
            return Targeted(DOTween.To(() => target.volume, x => target.volume = x, endValue, duration), target);
        }
    }
}
