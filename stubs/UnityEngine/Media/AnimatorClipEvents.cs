// Unity engine stand-in: the animation events of the clips an Animator plays, set up by the host as the clips hold them (plain stand-in).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Animator
    {
        private List<(int id, object value, float delay, string message)> clipEvents = new List<(int, object, float, string)>();

        // When the parameter takes the value, the clip that plays then sends the message to this object after the delay.
        public void AddAnimationEvent(string parameter, object value, float delay, string message)
        {
            clipEvents.Add((Hash(parameter), value, delay, message));
        }

        private void RaiseClipEvents(int id, object value)
        {
            foreach (var e in clipEvents)
            {
                if (e.id != id || !Equals(e.value, value))
                {
                    continue;
                }
                string message = e.message;
                bool unscaled = updateMode == AnimatorUpdateMode.UnscaledTime;
                float due = (unscaled ? Time.unscaledTime : Time.time) + e.delay;
                EngineLoop.AddTicker(Tick);

                void Tick()
                {
                    if (this == null)
                    {
                        EngineLoop.RemoveTicker(Tick);
                        return;
                    }
                    if ((unscaled ? Time.unscaledTime : Time.time) < due)
                    {
                        return;
                    }
                    EngineLoop.RemoveTicker(Tick);
                    gameObject.SendMessage(message, null, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        private static readonly List<Animator> withClips = new List<Animator>();
        private static bool clipTickerAdded;
        private float clipEventTime = float.NaN;

        // The events of the clip the current state plays (the controller's first clip in the default state)
        // are sent to this object as the state's time passes them, again on each loop of a looping clip.
        private void PlayClipEvents()
        {
            if (controller == null || withClips.Contains(this))
            {
                return;
            }
            withClips.Add(this);
            if (!clipTickerAdded)
            {
                clipTickerAdded = true;
                EngineLoop.AddTicker(TickClipEvents);
                EngineLoop.ResetHooks += () => withClips.Clear();
            }
        }

        // A copy of an animator starts the clip of its controller when it becomes live, as the original did.
        internal void PlayOnAwake()
        {
            if (controller != null && !withClips.Contains(this))
            {
                stateStartTime = CurrentTime;
                clipEventTime = float.NaN;
                PlayClipEvents();
            }
        }

        private static void TickClipEvents()
        {
            foreach (var animator in withClips.ToArray())
            {
                if (animator == null)
                {
                    withClips.Remove(animator);
                }
                else if (animator.isActiveAndEnabled)
                {
                    animator.SendClipEvents();
                }
            }
        }

        private void SendClipEvents()
        {
            var clip = CurrentClip();
            if (clip == null || clip.events.Length == 0)
            {
                return;
            }
            var state = GetCurrentAnimatorStateInfo(0);
            float length = state.length;
            float now = state.normalizedTime * length;
            float last = float.IsNaN(clipEventTime) ? stateNormalizedOffset * length - 1e-4f : clipEventTime;
            clipEventTime = now;
            int lastLoop = clip.isLooping ? Mathf.Max(0, Mathf.FloorToInt(now / length)) : 0;
            for (int loop = clip.isLooping ? Mathf.Max(0, Mathf.FloorToInt(last / length)) : 0; loop <= lastLoop; loop++)
            {
                foreach (var e in clip.events)
                {
                    float at = loop * length + e.time;
                    if (at > last && at <= now && gameObject != null)
                    {
                        gameObject.SendMessage(e.functionName, null, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }
    }

    public partial class AnimationClip
    {
        private readonly List<AnimationEvent> clipEvents = new List<AnimationEvent>();

        public AnimationEvent[] events
        {
            get
            {
                return clipEvents.ToArray();
            }
            set
            {
                clipEvents.Clear();
                clipEvents.AddRange(value ?? new AnimationEvent[0]);
            }
        }

        public void AddEvent(AnimationEvent evt)
        {
            clipEvents.Add(evt);
        }
    }

    public partial class AnimationEvent
    {
        public float time { get; set; }

        public string functionName { get; set; }
    }
}
