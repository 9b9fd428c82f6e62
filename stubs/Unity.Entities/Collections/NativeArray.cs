// Unity.Collections stand-in: NativeArray backed by a managed array (working replacement).
using System;
using System.Collections;
using System.Collections.Generic;
using Unity.Jobs;

namespace Unity.Collections
{
    public enum Allocator
    {
        Invalid = 0,
        None = 1,
        Temp = 2,
        TempJob = 3,
        Persistent = 4
    }

    public enum NativeArrayOptions
    {
        UninitializedMemory = 0,
        ClearMemory = 1
    }

    public partial struct NativeArray<T> : IDisposable, IEnumerable<T>, IEquatable<NativeArray<T>> where T : struct
    {
        private T[] buffer;

        /// <summary>
        /// Allocator and options are ignored here: the managed array is always zeroed, unlike
        /// Unity, which leaves UninitializedMemory uncleared.
        /// </summary>
        public NativeArray(int length, Allocator allocator, NativeArrayOptions options = NativeArrayOptions.ClearMemory)
        {
            if (length < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(length));
            }
            buffer = new T[length];
        }

        public NativeArray(T[] array, Allocator allocator)
        {
            buffer = (T[])array.Clone();
        }

        public NativeArray(NativeArray<T> array, Allocator allocator)
        {
            buffer = array.ToArray();
        }

        public int Length => buffer == null ? 0 : buffer.Length;

        public bool IsCreated => buffer != null;

        public T this[int index]
        {
            get
            {
                Check();
                return buffer[index];
            }
            set
            {
                Check();
                buffer[index] = value;
            }
        }

        private void Check()
        {
            if (buffer == null)
            {
                throw new ObjectDisposedException("The NativeArray has been deallocated or was never allocated.");
            }
        }

        public void Dispose()
        {
            Check();
            buffer = null;
        }

        /// <summary>
        /// Unlike Unity, which schedules the disposal as a job and returns that job's handle, this
        /// completes inputDeps, frees the buffer at once and returns a default handle.
        /// </summary>
        public JobHandle Dispose(JobHandle inputDeps)
        {
            inputDeps.Complete();
            Dispose();
            return default;
        }

        public T[] ToArray()
        {
            Check();
            return (T[])buffer.Clone();
        }

        public IEnumerator<T> GetEnumerator()
        {
            Check();
            return ((IEnumerable<T>)buffer).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public bool Equals(NativeArray<T> other) => buffer == other.buffer;

        public override bool Equals(object obj) => obj is NativeArray<T> other && Equals(other);

        public override int GetHashCode() => buffer == null ? 0 : buffer.GetHashCode();

        public static bool operator ==(NativeArray<T> left, NativeArray<T> right) => left.Equals(right);

        public static bool operator !=(NativeArray<T> left, NativeArray<T> right) => !left.Equals(right);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class DeallocateOnJobCompletionAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter)]
    public sealed class ReadOnlyAttribute : Attribute
    {
    }
}
