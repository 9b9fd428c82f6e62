// Rewired stand-in: the settable button/axis states behind Player and Controller; "Down"/"Up" edges last one frame (plain stand-in).
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    internal sealed class InputStates
    {
        private sealed class State
        {
            public float value;
            public bool down;
            public bool up;
            public bool negativeDown;
            public int stamp;
        }

        private readonly Dictionary<string, State> states = new Dictionary<string, State>();

        public void Set(string key, float value)
        {
            if (!states.TryGetValue(key, out State s))
            {
                s = new State();
                states[key] = s;
            }
            bool wasPositive = s.value > 0f;
            bool wasNegative = s.value < 0f;
            s.value = value;
            s.down |= value > 0f && !wasPositive;
            s.up |= value <= 0f && wasPositive;
            s.negativeDown |= value < 0f && !wasNegative;
            s.stamp = EngineLoop.InFrame ? Time.frameCount : -1;
        }

        public float Value(string key)
        {
            return states.TryGetValue(key, out State s) ? s.value : 0f;
        }

        public bool Down(string key)
        {
            return states.TryGetValue(key, out State s) && s.down;
        }

        public bool Up(string key)
        {
            return states.TryGetValue(key, out State s) && s.up;
        }

        public bool AnyDown()
        {
            foreach (State s in states.Values)
            {
                if (s.down || s.negativeDown)
                {
                    return true;
                }
            }
            return false;
        }

        public void EndFrame()
        {
            int frame = Time.frameCount;
            foreach (State s in states.Values)
            {
                if (s.stamp < frame)
                {
                    s.down = false;
                    s.up = false;
                    s.negativeDown = false;
                }
            }
        }

        public void Clear()
        {
            states.Clear();
        }
    }
}
