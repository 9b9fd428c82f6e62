// DOTween stand-in: DOVirtual, virtual tweens and delayed calls on the engine clock (working replacement).
using UnityEngine;

namespace DG.Tweening
{
    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float value = from;
            // The callback runs from the setter here, so an OnUpdate a caller adds to the returned
            // tween runs alongside it; DOTween passes it through OnUpdate, which a caller's
            // OnUpdate replaces.
            return DOTween.To(() => value, x =>
            {
                value = x;
                onVirtualUpdate?.Invoke(x);
            }, to, duration);
        }

        public static Tweener Vector2(Vector2 from, Vector2 to, float duration, TweenCallback<Vector2> onVirtualUpdate)
        {
            Vector2 value = from;
            return DOTween.To(() => value, x =>
            {
                value = x;
                onVirtualUpdate?.Invoke(x);
            }, to, duration);
        }

        public static Tweener Vector3(Vector3 from, Vector3 to, float duration, TweenCallback<Vector3> onVirtualUpdate)
        {
            Vector3 value = from;
            return DOTween.To(() => value, x =>
            {
                value = x;
                onVirtualUpdate?.Invoke(x);
            }, to, duration);
        }

        public static Tweener Color(Color from, Color to, float duration, TweenCallback<Color> onVirtualUpdate)
        {
            Color value = from;
            return DOTween.To(() => value, x =>
            {
                value = x;
                onVirtualUpdate?.Invoke(x);
            }, to, duration);
        }

        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            return DOTween.Sequence()
                .AppendInterval(delay)
                .OnStepComplete(callback)
                .SetUpdate(UpdateType.Normal, ignoreTimeScale)
                .SetAutoKill(true);
        }
    }
}
