// Unity engine stand-in: the animation events of the clips an Animator plays, set up by the host as the clips hold them (plain stand-in).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Animator
    {
        private readonly List<(int id, object value, float delay, string message)> clipEvents = new List<(int, object, float, string)>();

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
    }
}
