// Unity.Entities stand-in: system base classes, run by their group each frame (working replacement).
using System;
using System.Collections.Generic;
using Unity.Jobs;

namespace Unity.Entities
{
    public abstract partial class ComponentSystemBase
    {
        private readonly List<EntityQuery> queries = new List<EntityQuery>();
        private bool running;

        public World World { get; private set; }

        public EntityManager EntityManager => World.EntityManager;

        internal void Create(World world)
        {
            World = world;
            OnCreate();
        }

        internal void Destroy()
        {
            if (running)
            {
                running = false;
                OnStopRunning();
            }
            OnDestroy();
        }

        protected virtual void OnCreate()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnStartRunning()
        {
        }

        protected virtual void OnStopRunning()
        {
        }

        internal bool BeforeUpdate()
        {
            if (World == null || !World.IsCreated)
            {
                if (running)
                {
                    running = false;
                    OnStopRunning();
                }
                return false;
            }
            // The system runs every frame while its world is alive, whatever its queries match.
            // Unity skips a system whose queries all match nothing, unless it has
            // AlwaysUpdateSystem.
            if (!running)
            {
                running = true;
                OnStartRunning();
            }
            return true;
        }

        public abstract void Update();

        protected internal EntityQuery GetEntityQuery(params ComponentType[] componentTypes)
        {
            var query = new EntityQuery(World, componentTypes);
            queries.Add(query);
            return query;
        }
    }

    public abstract partial class ComponentSystem : ComponentSystemBase
    {
        protected abstract void OnUpdate();

        public override void Update()
        {
            if (BeforeUpdate())
            {
                OnUpdate();
            }
        }
    }

    public abstract partial class JobComponentSystem : ComponentSystemBase
    {
        protected ForEachLambdaJobDescriptionJCS Entities => new ForEachLambdaJobDescriptionJCS(this);

        protected abstract JobHandle OnUpdate(JobHandle inputDeps);

        public override void Update()
        {
            if (BeforeUpdate())
            {
                // inputDeps is always a default handle and the returned handle is completed at
                // once. Unity passes the handles of earlier systems and leaves the job running.
                OnUpdate(default).Complete();
            }
        }
    }
}
