/*
 * Gives a GameObject one ECS entity in the default injection world and manages its lifetime by
 * reference counting. Components call SetupEntityRequirement to register themselves; the entity
 * exists while at least one registered requirer remains and the behaviour stays enabled. Per-type
 * requester sets control individual components: the first Require call adds a component, and it is
 * removed once its last requester unrequires it. Disabling the behaviour or removing the last
 * requirer destroys the entity and resets both cached fields. OnEnable or a new requirement
 * creates a fresh entity.
 */
using System;
using System.Collections.Generic;
using Unity.Entities;
using UnityEngine;

public class GameObjectEntityRequiring : MonoBehaviour
{
    private readonly HashSet<Component> entityRequirers = new HashSet<Component>();
    private readonly Dictionary<Type, HashSet<object>> typeRequires = new Dictionary<Type, HashSet<object>>();

    private EntityManager m_EntityManager;
    private Entity m_Entity;

    /// <summary>
    /// This getter and the one below only try to restore the entity while the behaviour is enabled
    /// and active. Otherwise they return the cached value, which can be Entity.Null.
    /// </summary>
    public Entity Entity
    {
        get
        {
            if (enabled && gameObject.activeInHierarchy)
            {
                ReInitializeEntityManagerAndEntityIfNecessary();
            }
            return m_Entity;
        }
    }

    public EntityManager EntityManager
    {
        get
        {
            if (enabled && gameObject.activeInHierarchy)
            {
                ReInitializeEntityManagerAndEntityIfNecessary();
            }
            return m_EntityManager;
        }
    }

    private void ReInitializeEntityManagerAndEntityIfNecessary()
    {
        if (!m_EntityManager.IsCreated)
        {
            // After DestroyEntity, m_Entity is Entity.Null, which equals default, so this check
            // does not recreate it. Only OnEnable or RequestEntityRequirement creates a new
            // entity.
            if (!m_Entity.Equals(default(Entity)))
                Initialize();
        }
    }

    private void Initialize()
    {
        // Makes sure a default world exists even in edit mode. If there is still no world, both
        // fields keep their previous values.
        DefaultWorldInitialization.DefaultLazyEditModeInitialize();

        if (World.DefaultGameObjectInjectionWorld != null)
        {
            m_EntityManager = World.DefaultGameObjectInjectionWorld.EntityManager;
            m_Entity = m_EntityManager.CreateEntity();
        }
    }

    void OnEnable()
    {
        if (Entity == Entity.Null)
        {
            Initialize();
        }
    }

    public void RequestEntityRequirement(Component componentThatRequires)
    {
        this.entityRequirers.Add(componentThatRequires);
        if (Entity == Entity.Null)
        {
            Initialize();
        }
    }

    /// <summary>
    /// Managed objects are attached with AddComponentObject rather than AddComponent. Every Require
    /// method returns early without recording the requester when there is no entity.
    /// </summary>
    public void RequireObjectComponentInSystem<T>(Component requester, T component)
    {
        if (this.Entity == Entity.Null) return;
        this.requestType<T>(requester);
        this.EntityManager.AddComponentObject(this.Entity, component);
    }
    public void RequireComponentInSystem<T>(Component requester, T component) where T : struct, IComponentData
    {
        if (this.Entity == Entity.Null) return;


        // The component is added before its data is set, because SetComponentData needs the
        // component to exist already.
        this.RequireComponentInSystem<T>(requester);
        this.EntityManager.SetComponentData(this.Entity, component);
    }

    public void RequireComponentInSystem<T>(Component requester) where T : struct, IComponentData
    {
        if (this.Entity == Entity.Null) return;
        this.requestType<T>(requester);

        this.EntityManager.AddComponent<T>(this.Entity);
    }

    public void UnrequireComponentInSystem<T>(Component requester)
    {
        var type = typeof(T);
        if (!typeRequires.TryGetValue(type, out var requesters)) return;
        requesters.Remove(requester);
        // The component is removed only when no requester is left. For example, if two requesters
        // asked for T, the first Unrequire keeps it and the second removes it.
        if (requesters.Count == 0)
        {
            if (EntityManager.IsCreated)
            {
                this.EntityManager.RemoveComponent<T>(this.Entity);
            }
        }
    }

    private void requestType<T>(Component requester)
    {
        var type = typeof(T);
        if (!this.typeRequires.TryGetValue(type, out var requesters))
        {
            requesters = new HashSet<object>();
            this.typeRequires.Add(type, requesters);
        }

        requesters.Add(requester);
    }

    public void UnrequireEntity(Component componentThatRequires)
    {
        entityRequirers.Remove(componentThatRequires);
        checkRequirement();
    }

    private void checkRequirement()
    {
        if (this.entityRequirers.Count != 0) return;
        this.DestroyEntity();
    }

    /// <summary>
    /// Reuses an existing GameObjectEntityRequiring on the target when there is one, so several
    /// components share one entity. The target defaults to the component's own GameObject.
    /// </summary>
    public static GameObjectEntityRequiring SetupEntityRequirement(Component component, GameObject targetObject = null)
    {
        if (targetObject == null)
        {
            targetObject = component.gameObject;
        }
        var requireEntity = !targetObject.TryGetComponent(out GameObjectEntityRequiring entity);
        if (requireEntity)
        {
            entity = targetObject.AddComponent<GameObjectEntityRequiring>();
        }

        entity.RequestEntityRequirement(component);
        return entity;
    }

    protected virtual void OnDisable()
    {
        this.DestroyEntity();
    }

    private void DestroyEntity()
    {
        if (this.EntityManager.IsCreated)
        {
            if (this.EntityManager.Exists(this.Entity))
            {
                this.EntityManager.DestroyEntity(this.Entity);
            }
        }

        // Clearing both fields makes later reads return Entity.Null, which makes the Require
        // methods do nothing until a new entity is created.
        this.m_EntityManager = default;
        this.m_Entity = Entity.Null;
    }
}
