// Unity engine stand-in: coroutines and their yield instructions, run by EngineLoop (working replacement).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class YieldInstruction
    {
    }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal string MethodName;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Waiting;
        internal float ResumeAt;
        internal bool Done;
        internal int LastFrame = -1;
    }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed partial class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float waitUntil = -1f;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (waitUntil < 0f)
                {
                    waitUntil = Time.realtimeSinceStartup + waitTime;
                }
                bool wait = Time.realtimeSinceStartup < waitUntil;
                if (!wait)
                {
                    waitUntil = -1f;
                }
                return wait;
            }
        }
    }

    public sealed partial class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => !predicate();
    }

    public sealed partial class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => predicate();
    }

    public partial class AsyncOperation : YieldInstruction
    {
        internal bool Finished;
        private Action<AsyncOperation> completedHandlers;

        public bool isDone => Finished;

        /// <summary>
        /// Progress here is only ever 0 or 1, while Unity reports values in between as the
        /// operation runs.
        /// </summary>
        public virtual float progress => Finished ? 1f : 0f;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (Finished)
                {
                    value(this);
                }
                else
                {
                    completedHandlers += value;
                }
            }
            remove
            {
                completedHandlers -= value;
            }
        }

        internal void Finish()
        {
            Finished = true;
            completedHandlers?.Invoke(this);
            completedHandlers = null;
        }
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> Running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { Owner = owner, Routine = routine, MethodName = methodName };
            c.Stack.Push(routine);
            Running.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in Running.Where(c => c.Owner == (object)owner && which(c)).ToList())
            {
                c.Done = true;
                Running.Remove(c);
            }
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            switch (c.Waiting)
            {
                case WaitForSeconds _:
                    return !endOfFrame && Time.time >= c.ResumeAt;
                case Coroutine other:
                    return !endOfFrame && other.Done;
                case AsyncOperation op:
                    return !endOfFrame && op.isDone;
                default:
                    return !endOfFrame;
            }
        }

        internal static void Tick(bool endOfFrame)
        {
            foreach (var c in Running.ToList())
            {
                if (c.Done || c.LastFrame == Time.frameCount || !Ready(c, endOfFrame))
                {
                    continue;
                }
                Advance(c);
            }
        }

        private static void Advance(Coroutine c)
        {
            c.LastFrame = Time.frameCount;
            c.Waiting = null;
            while (!c.Done)
            {
                var top = c.Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    c.Stack.Clear();
                }
                if (c.Done)
                {
                    return;
                }
                if (!more)
                {
                    if (c.Stack.Count > 0)
                    {
                        c.Stack.Pop();
                    }
                    if (c.Stack.Count == 0)
                    {
                        c.Done = true;
                        Running.Remove(c);
                        return;
                    }
                    continue;
                }
                var current = top.Current;
                if (current is CustomYieldInstruction custom)
                {
                    if (!custom.keepWaiting)
                    {
                        continue;
                    }
                    c.Stack.Push(new WaitCustom(custom));
                    return;
                }
                if (current is IEnumerator nested)
                {
                    c.Stack.Push(nested);
                    continue;
                }
                if (current is WaitForSeconds wait)
                {
                    c.ResumeAt = Time.time + wait.Seconds;
                }
                c.Waiting = current;
                return;
            }
        }

        private sealed class WaitCustom : IEnumerator
        {
            private readonly CustomYieldInstruction instruction;

            public WaitCustom(CustomYieldInstruction instruction)
            {
                this.instruction = instruction;
            }

            public object Current => null;

            public bool MoveNext()
            {
                return instruction.keepWaiting;
            }

            public void Reset()
            {
            }
        }
    }

    internal static class Invokes
    {
        private sealed class Entry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
            public float Repeat;
        }

        private static readonly List<Entry> entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float delay, float repeat)
        {
            entries.Add(new Entry { Owner = owner, Method = method, Due = Time.time + delay, Repeat = repeat });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            entries.RemoveAll(e => e.Owner == (object)owner && (method == null || e.Method == method));
        }

        internal static void Tick()
        {
            foreach (var e in entries.Where(e => Time.time >= e.Due).OrderBy(e => e.Due).ToList())
            {
                if (!entries.Contains(e))
                {
                    continue;
                }
                if (e.Repeat > 0f)
                {
                    e.Due += e.Repeat;
                }
                else
                {
                    entries.Remove(e);
                }
                if (!e.Owner.isDestroyed)
                {
                    Lifecycle.Call(e.Owner, e.Method);
                }
            }
        }

        internal static void Clear()
        {
            entries.Clear();
        }
    }
}
