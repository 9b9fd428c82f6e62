// More Effective Coroutines stand-in: Timing runs IEnumerator<float> coroutines on the engine loop (working replacement).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MEC
{
    public enum Segment
    {
        Invalid = -1,
        Update,
        FixedUpdate,
        LateUpdate,
        SlowUpdate,
        RealtimeUpdate,
        EndOfFrame
    }

    public partial struct CoroutineHandle : IEquatable<CoroutineHandle>
    {
        private readonly int id;

        internal CoroutineHandle(int id)
        {
            this.id = id;
        }

        internal int Id => id;

        public bool IsValid => id != 0;

        public bool IsRunning => Timing.IsRunning(this);

        public bool Equals(CoroutineHandle other) => id == other.id;

        public override bool Equals(object obj) => obj is CoroutineHandle other && Equals(other);

        public override int GetHashCode() => id;

        public static bool operator ==(CoroutineHandle a, CoroutineHandle b) => a.id == b.id;

        public static bool operator !=(CoroutineHandle a, CoroutineHandle b) => a.id != b.id;

        public override string ToString() => $"CoroutineHandle({id})";
    }

    public partial class Timing
    {
        public static float SlowUpdateRate = 1f / 7f;

        private sealed class Routine
        {
            public CoroutineHandle Handle;
            public IEnumerator<float> Enumerator;
            public Segment Segment;
            public string Tag;
            public float ResumeAt = float.NegativeInfinity;
            public bool Done;
            public int StartFrame = -1;
            public CoroutineHandle WaitingFor;
        }

        private static readonly List<Routine> routines = new List<Routine>();
        private static int nextId;
        private static bool hooked;
        private static Segment? currentSegment;
        private static Routine current;
        private static float lastSlowUpdate = float.NegativeInfinity;

        public static float LocalTime => SegmentTime(currentSegment ?? Segment.Update);

        private static float SegmentTime(Segment segment)
        {
            switch (segment)
            {
                case Segment.RealtimeUpdate:
                case Segment.SlowUpdate:
                    return Time.unscaledTime;
                case Segment.FixedUpdate:
                    return Time.fixedTime;
                default:
                    return Time.time;
            }
        }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine)
        {
            return Run(coroutine, Segment.Update, null);
        }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, Segment segment)
        {
            return Run(coroutine, segment, null);
        }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, string tag)
        {
            return Run(coroutine, Segment.Update, tag);
        }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, Segment segment, string tag)
        {
            return Run(coroutine, segment, tag);
        }

        private static CoroutineHandle Run(IEnumerator<float> coroutine, Segment segment, string tag)
        {
            if (coroutine == null)
            {
                return default;
            }
            Hook();
            var routine = new Routine
            {
                Handle = new CoroutineHandle(++nextId),
                Enumerator = coroutine,
                Segment = segment == Segment.Invalid ? Segment.Update : segment,
                Tag = tag,
                StartFrame = Time.frameCount
            };
            routines.Add(routine);
            Step(routine);
            return routine.Handle;
        }

        public static float WaitForSeconds(float waitTime)
        {
            if (float.IsNaN(waitTime))
            {
                waitTime = 0f;
            }
            return LocalTime + waitTime;
        }

        public static bool IsRunning(CoroutineHandle handle)
        {
            return Find(handle) != null;
        }

        public static int KillCoroutines()
        {
            int count = routines.Count(r => !r.Done);
            foreach (var r in routines)
            {
                Finish(r);
            }
            routines.Clear();
            return count;
        }

        public static int KillCoroutines(CoroutineHandle handle)
        {
            var routine = Find(handle);
            if (routine == null)
            {
                return 0;
            }
            Finish(routine);
            routines.Remove(routine);
            return 1;
        }

        public static int KillCoroutines(string tag)
        {
            var matches = routines.Where(r => !r.Done && r.Tag == tag).ToList();
            foreach (var r in matches)
            {
                Finish(r);
                routines.Remove(r);
            }
            return matches.Count;
        }

        private static Routine Find(CoroutineHandle handle)
        {
            if (!handle.IsValid)
            {
                return null;
            }
            return routines.FirstOrDefault(r => r.Handle == handle && !r.Done);
        }

        private static void Finish(Routine routine)
        {
            routine.Done = true;
        }

        private static void Hook()
        {
            if (hooked)
            {
                return;
            }
            hooked = true;
            EngineLoop.AddTicker(() => Tick(Segment.FixedUpdate), TickPhase.FixedUpdate);
            EngineLoop.AddTicker(() =>
            {
                Tick(Segment.Update);
                Tick(Segment.RealtimeUpdate);
                if (Time.unscaledTime - lastSlowUpdate >= SlowUpdateRate)
                {
                    lastSlowUpdate = Time.unscaledTime;
                    Tick(Segment.SlowUpdate);
                }
            }, TickPhase.Update);
            EngineLoop.AddTicker(() =>
            {
                Tick(Segment.LateUpdate);
                // EndOfFrame routines are stepped here straight after the LateUpdate ones, before
                // rendering. MEC runs its EndOfFrame segment at the end of the frame, after
                // rendering.
                Tick(Segment.EndOfFrame);
            }, TickPhase.LateUpdate);
            EngineLoop.ResetHooks += () =>
            {
                foreach (var r in routines)
                {
                    r.Done = true;
                }
                routines.Clear();
                lastSlowUpdate = float.NegativeInfinity;
            };
        }

        private static void Tick(Segment segment)
        {
            foreach (var routine in routines.Where(r => r.Segment == segment).ToList())
            {
                if (routine.Done || (routine.StartFrame == Time.frameCount && segment != Segment.FixedUpdate) || IsRunning(routine.WaitingFor))
                {
                    continue;
                }
                if (SegmentTime(segment) < routine.ResumeAt)
                {
                    continue;
                }
                Step(routine);
            }
            routines.RemoveAll(r => r.Done);
        }

        private static void Step(Routine routine)
        {
            var previousSegment = currentSegment;
            var previousRoutine = current;
            currentSegment = routine.Segment;
            current = routine;
            routine.WaitingFor = default;
            try
            {
                if (routine.Enumerator.MoveNext())
                {
                    float next = routine.Enumerator.Current;
                    routine.ResumeAt = float.IsNaN(next) || next <= SegmentTime(routine.Segment) ? float.NegativeInfinity : next;
                }
                else
                {
                    Finish(routine);
                }
            }
            catch (Exception e)
            {
                Finish(routine);
                Debug.LogException(e);
            }
            finally
            {
                currentSegment = previousSegment;
                current = previousRoutine;
            }
        }
    }
}
