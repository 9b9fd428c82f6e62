// Unity engine stand-in: UnityEngine.Jobs transform access for jobs that run at once on the calling thread (plain stand-in).
using System;
using System.Collections.Generic;
using Unity.Jobs;

namespace UnityEngine.Jobs
{
    public partial struct TransformAccess
    {
        private readonly Transform target;

        internal TransformAccess(Transform target)
        {
            this.target = target;
        }

        public bool isValid => target != null;

        public Vector3 position
        {
            get => target.position;
            set => target.position = value;
        }

        public Quaternion rotation
        {
            get => target.rotation;
            set => target.rotation = value;
        }

        public Vector3 localPosition
        {
            get => target.localPosition;
            set => target.localPosition = value;
        }

        public Quaternion localRotation
        {
            get => target.localRotation;
            set => target.localRotation = value;
        }

        public Vector3 localScale
        {
            get => target.localScale;
            set => target.localScale = value;
        }
    }

    public partial struct TransformAccessArray : IDisposable
    {
        private List<Transform> transforms;
        private int capacityValue;

        public TransformAccessArray(Transform[] transforms) : this(transforms, -1)
        {
        }

        /// <summary>
        /// desiredJobCount is ignored in this stub, whereas Unity uses it as a hint for how many
        /// jobs the work is divided into.
        /// </summary>
        public TransformAccessArray(Transform[] transforms, int desiredJobCount)
        {
            this.transforms = new List<Transform>(transforms ?? new Transform[0]);
            capacityValue = this.transforms.Count;
        }

        public TransformAccessArray(int capacity) : this(capacity, -1)
        {
        }

        public TransformAccessArray(int capacity, int desiredJobCount)
        {
            transforms = new List<Transform>(Math.Max(0, capacity));
            capacityValue = Math.Max(0, capacity);
        }

        public bool isCreated => transforms != null;

        public int length => transforms?.Count ?? 0;

        public int capacity
        {
            get => Math.Max(capacityValue, length);
            set => capacityValue = value;
        }

        public Transform this[int index]
        {
            get => transforms[index];
            set => transforms[index] = value;
        }

        public void Add(Transform transform)
        {
            transforms.Add(transform);
        }

        public void SetTransforms(Transform[] transforms)
        {
            this.transforms = new List<Transform>(transforms ?? new Transform[0]);
        }

        public void Dispose()
        {
            transforms = null;
        }

        internal TransformAccess Access(int index)
        {
            return new TransformAccess(transforms[index]);
        }
    }

    public interface IJobParallelForTransform
    {
        void Execute(int index, TransformAccess transform);
    }

    public static partial class IJobParallelForTransformExtensions
    {
        /// <summary>
        /// The handle returned is always default, since dependsOn is completed and every index has
        /// already run before this returns; Unity instead returns a handle to work still scheduled
        /// on worker threads.
        /// </summary>
        public static JobHandle Schedule<T>(this T jobData, TransformAccessArray transforms, JobHandle dependsOn = default) where T : struct, IJobParallelForTransform
        {
            dependsOn.Complete();
            jobData.RunReadOnly(transforms);
            return default;
        }

        public static void RunReadOnly<T>(this T jobData, TransformAccessArray transforms) where T : struct, IJobParallelForTransform
        {
            for (int i = 0; i < transforms.length; i++)
            {
                jobData.Execute(i, transforms.Access(i));
            }
        }
    }
}
