// Unity.Entities stand-in: Entities.ForEach lambdas of a JobComponentSystem, run at once over the matching entities (working replacement).
using System;
using System.Collections.Generic;
using Unity.Entities.UniversalDelegates;
using Unity.Jobs;

namespace Unity.Entities.UniversalDelegates
{
    public delegate void R<T0>(ref T0 c0);
    public delegate void I<T0>(in T0 c0);
    public delegate void RR<T0, T1>(ref T0 c0, ref T1 c1);
    public delegate void RI<T0, T1>(ref T0 c0, in T1 c1);
    public delegate void RRR<T0, T1, T2>(ref T0 c0, ref T1 c1, ref T2 c2);
    public delegate void RII<T0, T1, T2>(ref T0 c0, in T1 c1, in T2 c2);
    public delegate void ER<T0>(Entity entity, ref T0 c0);
    public delegate void EI<T0>(Entity entity, in T0 c0);
    public delegate void ERR<T0, T1>(Entity entity, ref T0 c0, ref T1 c1);
    public delegate void ERI<T0, T1>(Entity entity, ref T0 c0, in T1 c1);
    public delegate void ERRR<T0, T1, T2>(Entity entity, ref T0 c0, ref T1 c1, ref T2 c2);
    public delegate void ERII<T0, T1, T2>(Entity entity, ref T0 c0, in T1 c1, in T2 c2);
    public delegate void EQR<T0>(Entity entity, int entityInQueryIndex, ref T0 c0);
    public delegate void EQI<T0>(Entity entity, int entityInQueryIndex, in T0 c0);
    public delegate void EQRR<T0, T1>(Entity entity, int entityInQueryIndex, ref T0 c0, ref T1 c1);
    public delegate void EQRI<T0, T1>(Entity entity, int entityInQueryIndex, ref T0 c0, in T1 c1);
    public delegate void EQRRR<T0, T1, T2>(Entity entity, int entityInQueryIndex, ref T0 c0, ref T1 c1, ref T2 c2);
    public delegate void EQRII<T0, T1, T2>(Entity entity, int entityInQueryIndex, ref T0 c0, in T1 c1, in T2 c2);
}

namespace Unity.Entities
{
    public partial class ForEachLambdaJobDescriptionJCS
    {
        private readonly ComponentSystemBase system;

        internal ForEachLambdaJobDescriptionJCS(ComponentSystemBase system)
        {
            this.system = system;
        }

        internal LambdaJob Make(Type[] types, Action<EntityStore, Entity, int> perEntity)
        {
            return new LambdaJob(system, types, perEntity);
        }

        public LambdaJob ForEach<T0>(I<T0> codeToRun) where T0 : struct, IComponentData
        {
            return Make(new[] { typeof(T0) }, (store, entity, index) =>
            {
                var c0 = (T0)store.GetValue(entity, typeof(T0));
                codeToRun(in c0);
            });
        }

        /// <summary>
        /// Unlike Unity, where a ref parameter points straight into component storage, the ref
        /// value here is a copy read from the store and written back only after the lambda returns;
        /// this holds for every overload below, and in parameters are never written back.
        /// </summary>
        public LambdaJob ForEach<T0, T1>(RI<T0, T1> codeToRun) where T0 : struct, IComponentData where T1 : struct, IComponentData
        {
            return Make(new[] { typeof(T0), typeof(T1) }, (store, entity, index) =>
            {
                var c0 = (T0)store.GetValue(entity, typeof(T0));
                var c1 = (T1)store.GetValue(entity, typeof(T1));
                codeToRun(ref c0, in c1);
                store.SetValue(entity, typeof(T0), c0);
            });
        }

        public LambdaJob ForEach<T0, T1, T2>(RII<T0, T1, T2> codeToRun) where T0 : struct, IComponentData where T1 : struct, IComponentData where T2 : struct, IComponentData
        {
            return Make(new[] { typeof(T0), typeof(T1), typeof(T2) }, (store, entity, index) =>
            {
                var c0 = (T0)store.GetValue(entity, typeof(T0));
                var c1 = (T1)store.GetValue(entity, typeof(T1));
                var c2 = (T2)store.GetValue(entity, typeof(T2));
                codeToRun(ref c0, in c1, in c2);
                store.SetValue(entity, typeof(T0), c0);
            });
        }

        public LambdaJob ForEach<T0>(EI<T0> codeToRun) where T0 : struct, IComponentData
        {
            return Make(new[] { typeof(T0) }, (store, entity, index) =>
            {
                var c0 = (T0)store.GetValue(entity, typeof(T0));
                codeToRun(entity, in c0);
            });
        }

        public LambdaJob ForEach<T0, T1>(ERI<T0, T1> codeToRun) where T0 : struct, IComponentData where T1 : struct, IComponentData
        {
            return Make(new[] { typeof(T0), typeof(T1) }, (store, entity, index) =>
            {
                var c0 = (T0)store.GetValue(entity, typeof(T0));
                var c1 = (T1)store.GetValue(entity, typeof(T1));
                codeToRun(entity, ref c0, in c1);
                store.SetValue(entity, typeof(T0), c0);
            });
        }

        public LambdaJob ForEach<T0, T1, T2>(ERII<T0, T1, T2> codeToRun) where T0 : struct, IComponentData where T1 : struct, IComponentData where T2 : struct, IComponentData
        {
            return Make(new[] { typeof(T0), typeof(T1), typeof(T2) }, (store, entity, index) =>
            {
                var c0 = (T0)store.GetValue(entity, typeof(T0));
                var c1 = (T1)store.GetValue(entity, typeof(T1));
                var c2 = (T2)store.GetValue(entity, typeof(T2));
                codeToRun(entity, ref c0, in c1, in c2);
                store.SetValue(entity, typeof(T0), c0);
            });
        }

        public LambdaJob ForEach<T0>(EQI<T0> codeToRun) where T0 : struct, IComponentData
        {
            return Make(new[] { typeof(T0) }, (store, entity, index) =>
            {
                var c0 = (T0)store.GetValue(entity, typeof(T0));
                codeToRun(entity, index, in c0);
            });
        }

        public LambdaJob ForEach<T0, T1>(EQRI<T0, T1> codeToRun) where T0 : struct, IComponentData where T1 : struct, IComponentData
        {
            return Make(new[] { typeof(T0), typeof(T1) }, (store, entity, index) =>
            {
                var c0 = (T0)store.GetValue(entity, typeof(T0));
                var c1 = (T1)store.GetValue(entity, typeof(T1));
                codeToRun(entity, index, ref c0, in c1);
                store.SetValue(entity, typeof(T0), c0);
            });
        }

        public LambdaJob ForEach<T0, T1, T2>(EQRII<T0, T1, T2> codeToRun) where T0 : struct, IComponentData where T1 : struct, IComponentData where T2 : struct, IComponentData
        {
            return Make(new[] { typeof(T0), typeof(T1), typeof(T2) }, (store, entity, index) =>
            {
                var c0 = (T0)store.GetValue(entity, typeof(T0));
                var c1 = (T1)store.GetValue(entity, typeof(T1));
                var c2 = (T2)store.GetValue(entity, typeof(T2));
                codeToRun(entity, index, ref c0, in c1, in c2);
                store.SetValue(entity, typeof(T0), c0);
            });
        }

        public partial class LambdaJob
        {
            private readonly ComponentSystemBase system;
            private readonly Type[] types;
            private readonly Action<EntityStore, Entity, int> perEntity;

            internal LambdaJob(ComponentSystemBase system, Type[] types, Action<EntityStore, Entity, int> perEntity)
            {
                this.system = system;
                this.types = types;
                this.perEntity = perEntity;
            }

            /// <summary>
            /// Unlike Unity, which queues the lambda as a job and returns its handle, this
            /// completes inputDeps, runs over every entity at once on the calling thread and
            /// returns a default handle.
            /// </summary>
            public JobHandle Schedule(JobHandle inputDeps)
            {
                inputDeps.Complete();
                Run();
                return default;
            }

            public void Run()
            {
                var world = system.World;
                if (world == null || !world.IsCreated)
                {
                    return;
                }
                var store = world.Store;
                List<Entity> entities = store.MatchingList(types, null);
                for (int i = 0; i < entities.Count; i++)
                {
                    if (store.Exists(entities[i]))
                    {
                        // entityInQueryIndex is the position in the list taken before the loop, so
                        // an entity skipped because it was destroyed still uses up its number and
                        // the indices passed can have gaps, unlike Unity's contiguous ones.
                        perEntity(store, entities[i], i);
                    }
                }
            }
        }
    }

    // Lambdas whose parameters are all ref; kept as extensions so that a lambda with in parameters picks the overload above.
    public static partial class ForEachLambdaJobDescriptionJCSExtensions
    {
        public static ForEachLambdaJobDescriptionJCS.LambdaJob ForEach<T0>(this ForEachLambdaJobDescriptionJCS description, R<T0> codeToRun) where T0 : struct, IComponentData
        {
            return description.Make(new[] { typeof(T0) }, (store, entity, index) =>
            {
                var c0 = (T0)store.GetValue(entity, typeof(T0));
                codeToRun(ref c0);
                store.SetValue(entity, typeof(T0), c0);
            });
        }

        public static ForEachLambdaJobDescriptionJCS.LambdaJob ForEach<T0, T1>(this ForEachLambdaJobDescriptionJCS description, RR<T0, T1> codeToRun) where T0 : struct, IComponentData where T1 : struct, IComponentData
        {
            return description.Make(new[] { typeof(T0), typeof(T1) }, (store, entity, index) =>
            {
                var c0 = (T0)store.GetValue(entity, typeof(T0));
                var c1 = (T1)store.GetValue(entity, typeof(T1));
                codeToRun(ref c0, ref c1);
                store.SetValue(entity, typeof(T0), c0);
                store.SetValue(entity, typeof(T1), c1);
            });
        }

        public static ForEachLambdaJobDescriptionJCS.LambdaJob ForEach<T0, T1, T2>(this ForEachLambdaJobDescriptionJCS description, RRR<T0, T1, T2> codeToRun) where T0 : struct, IComponentData where T1 : struct, IComponentData where T2 : struct, IComponentData
        {
            return description.Make(new[] { typeof(T0), typeof(T1), typeof(T2) }, (store, entity, index) =>
            {
                var c0 = (T0)store.GetValue(entity, typeof(T0));
                var c1 = (T1)store.GetValue(entity, typeof(T1));
                var c2 = (T2)store.GetValue(entity, typeof(T2));
                codeToRun(ref c0, ref c1, ref c2);
                store.SetValue(entity, typeof(T0), c0);
                store.SetValue(entity, typeof(T1), c1);
                store.SetValue(entity, typeof(T2), c2);
            });
        }

        public static ForEachLambdaJobDescriptionJCS.LambdaJob ForEach<T0>(this ForEachLambdaJobDescriptionJCS description, ER<T0> codeToRun) where T0 : struct, IComponentData
        {
            return description.Make(new[] { typeof(T0) }, (store, entity, index) =>
            {
                var c0 = (T0)store.GetValue(entity, typeof(T0));
                codeToRun(entity, ref c0);
                store.SetValue(entity, typeof(T0), c0);
            });
        }

        public static ForEachLambdaJobDescriptionJCS.LambdaJob ForEach<T0, T1>(this ForEachLambdaJobDescriptionJCS description, ERR<T0, T1> codeToRun) where T0 : struct, IComponentData where T1 : struct, IComponentData
        {
            return description.Make(new[] { typeof(T0), typeof(T1) }, (store, entity, index) =>
            {
                var c0 = (T0)store.GetValue(entity, typeof(T0));
                var c1 = (T1)store.GetValue(entity, typeof(T1));
                codeToRun(entity, ref c0, ref c1);
                store.SetValue(entity, typeof(T0), c0);
                store.SetValue(entity, typeof(T1), c1);
            });
        }

        public static ForEachLambdaJobDescriptionJCS.LambdaJob ForEach<T0, T1, T2>(this ForEachLambdaJobDescriptionJCS description, ERRR<T0, T1, T2> codeToRun) where T0 : struct, IComponentData where T1 : struct, IComponentData where T2 : struct, IComponentData
        {
            return description.Make(new[] { typeof(T0), typeof(T1), typeof(T2) }, (store, entity, index) =>
            {
                var c0 = (T0)store.GetValue(entity, typeof(T0));
                var c1 = (T1)store.GetValue(entity, typeof(T1));
                var c2 = (T2)store.GetValue(entity, typeof(T2));
                codeToRun(entity, ref c0, ref c1, ref c2);
                store.SetValue(entity, typeof(T0), c0);
                store.SetValue(entity, typeof(T1), c1);
                store.SetValue(entity, typeof(T2), c2);
            });
        }

        public static ForEachLambdaJobDescriptionJCS.LambdaJob ForEach<T0>(this ForEachLambdaJobDescriptionJCS description, EQR<T0> codeToRun) where T0 : struct, IComponentData
        {
            return description.Make(new[] { typeof(T0) }, (store, entity, index) =>
            {
                var c0 = (T0)store.GetValue(entity, typeof(T0));
                codeToRun(entity, index, ref c0);
                store.SetValue(entity, typeof(T0), c0);
            });
        }

        public static ForEachLambdaJobDescriptionJCS.LambdaJob ForEach<T0, T1>(this ForEachLambdaJobDescriptionJCS description, EQRR<T0, T1> codeToRun) where T0 : struct, IComponentData where T1 : struct, IComponentData
        {
            return description.Make(new[] { typeof(T0), typeof(T1) }, (store, entity, index) =>
            {
                var c0 = (T0)store.GetValue(entity, typeof(T0));
                var c1 = (T1)store.GetValue(entity, typeof(T1));
                codeToRun(entity, index, ref c0, ref c1);
                store.SetValue(entity, typeof(T0), c0);
                store.SetValue(entity, typeof(T1), c1);
            });
        }

        public static ForEachLambdaJobDescriptionJCS.LambdaJob ForEach<T0, T1, T2>(this ForEachLambdaJobDescriptionJCS description, EQRRR<T0, T1, T2> codeToRun) where T0 : struct, IComponentData where T1 : struct, IComponentData where T2 : struct, IComponentData
        {
            return description.Make(new[] { typeof(T0), typeof(T1), typeof(T2) }, (store, entity, index) =>
            {
                var c0 = (T0)store.GetValue(entity, typeof(T0));
                var c1 = (T1)store.GetValue(entity, typeof(T1));
                var c2 = (T2)store.GetValue(entity, typeof(T2));
                codeToRun(entity, index, ref c0, ref c1, ref c2);
                store.SetValue(entity, typeof(T0), c0);
                store.SetValue(entity, typeof(T1), c1);
                store.SetValue(entity, typeof(T2), c2);
            });
        }
    }
}
