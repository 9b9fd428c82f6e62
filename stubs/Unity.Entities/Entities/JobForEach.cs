// Unity.Entities stand-in: IJobForEachWithEntity jobs, run at once over the matching entities when scheduled (working replacement).
using System;
using System.Linq;
using System.Reflection;
using Unity.Collections;
using Unity.Jobs;

namespace Unity.Entities
{
    public interface IJobForEachWithEntity<T0> : JobForEachExtensions.IBaseJobForEach where T0 : struct, IComponentData
    {
        void Execute(Entity entity, int index, ref T0 c0);
    }

    public interface IJobForEachWithEntity<T0, T1> : JobForEachExtensions.IBaseJobForEach where T0 : struct, IComponentData where T1 : struct, IComponentData
    {
        void Execute(Entity entity, int index, ref T0 c0, ref T1 c1);
    }

    public interface IJobForEachWithEntity<T0, T1, T2> : JobForEachExtensions.IBaseJobForEach where T0 : struct, IComponentData where T1 : struct, IComponentData where T2 : struct, IComponentData
    {
        void Execute(Entity entity, int index, ref T0 c0, ref T1 c1, ref T2 c2);
    }

    public static partial class JobForEachExtensions
    {
        public interface IBaseJobForEach
        {
        }

        public static JobHandle Schedule<T>(this T jobData, ComponentSystemBase system, JobHandle dependsOn = default) where T : struct, IBaseJobForEach
        {
            // Completes dependsOn, runs the job at once on the calling thread and returns a
            // default handle. Unity instead queues the job for worker threads and returns a handle
            // that tracks it, so completing the returned handle here does nothing.
            dependsOn.Complete();
            Execute(jobData, system.World, null);
            return default;
        }

        public static JobHandle Schedule<T>(this T jobData, EntityQuery query, JobHandle dependsOn = default) where T : struct, IBaseJobForEach
        {
            dependsOn.Complete();
            Execute(jobData, query.World, query);
            return default;
        }

        public static void Run<T>(this T jobData, ComponentSystemBase system) where T : struct, IBaseJobForEach
        {
            Execute(jobData, system.World, null);
        }

        public static void Run<T>(this T jobData, EntityQuery query) where T : struct, IBaseJobForEach
        {
            Execute(jobData, query.World, query);
        }

        private static void Execute<T>(T jobData, World world, EntityQuery query) where T : struct, IBaseJobForEach
        {
            try
            {
                if (world == null || !world.IsCreated)
                {
                    return;
                }
                var jobInterface = typeof(T).GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.Name.StartsWith("IJobForEachWithEntity`", StringComparison.Ordinal));
                if (jobInterface == null)
                {
                    throw new InvalidOperationException($"{typeof(T).Name} is not a supported job type.");
                }
                var componentTypes = jobInterface.GetGenericArguments();
                var entities = query == null ? world.Store.MatchingList(componentTypes, null) : query.Entities(componentTypes);
                var runner = typeof(JobForEachExtensions).GetMethod("Run" + componentTypes.Length, BindingFlags.NonPublic | BindingFlags.Static);
                runner.MakeGenericMethod(new[] { typeof(T) }.Concat(componentTypes).ToArray()).Invoke(null, new object[] { jobData, world.Store, entities });
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            finally
            {
                Deallocate(jobData);
            }
        }

        private static void Run1<TJob, T0>(TJob job, EntityStore store, System.Collections.Generic.List<Entity> entities)
            where TJob : struct, IJobForEachWithEntity<T0> where T0 : struct, IComponentData
        {
            for (int i = 0; i < entities.Count; i++)
            {
                var e = entities[i];
                if (!store.Exists(e))
                {
                    continue;
                }
                var c0 = (T0)store.GetValue(e, typeof(T0));
                job.Execute(e, i, ref c0);
                store.SetValue(e, typeof(T0), c0);
            }
        }

        private static void Run2<TJob, T0, T1>(TJob job, EntityStore store, System.Collections.Generic.List<Entity> entities)
            where TJob : struct, IJobForEachWithEntity<T0, T1> where T0 : struct, IComponentData where T1 : struct, IComponentData
        {
            for (int i = 0; i < entities.Count; i++)
            {
                var e = entities[i];
                if (!store.Exists(e))
                {
                    continue;
                }
                var c0 = (T0)store.GetValue(e, typeof(T0));
                var c1 = (T1)store.GetValue(e, typeof(T1));
                job.Execute(e, i, ref c0, ref c1);
                store.SetValue(e, typeof(T0), c0);
                store.SetValue(e, typeof(T1), c1);
            }
        }

        private static void Run3<TJob, T0, T1, T2>(TJob job, EntityStore store, System.Collections.Generic.List<Entity> entities)
            where TJob : struct, IJobForEachWithEntity<T0, T1, T2> where T0 : struct, IComponentData where T1 : struct, IComponentData where T2 : struct, IComponentData
        {
            for (int i = 0; i < entities.Count; i++)
            {
                var e = entities[i];
                if (!store.Exists(e))
                {
                    continue;
                }
                var c0 = (T0)store.GetValue(e, typeof(T0));
                var c1 = (T1)store.GetValue(e, typeof(T1));
                var c2 = (T2)store.GetValue(e, typeof(T2));
                job.Execute(e, i, ref c0, ref c1, ref c2);
                store.SetValue(e, typeof(T0), c0);
                store.SetValue(e, typeof(T1), c1);
                store.SetValue(e, typeof(T2), c2);
            }
        }

        private static void Deallocate(object jobData)
        {
            foreach (var field in jobData.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (field.GetCustomAttribute<DeallocateOnJobCompletionAttribute>() == null || !(field.GetValue(jobData) is IDisposable disposable))
                {
                    continue;
                }
                var isCreated = disposable.GetType().GetProperty("IsCreated");
                if (isCreated == null || (bool)isCreated.GetValue(disposable))
                {
                    disposable.Dispose();
                }
            }
        }
    }
}
