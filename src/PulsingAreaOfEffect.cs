/*
 * Base for effects that act at a fixed interval on every component of type T found on 2D colliders
 * within a radius of this object. Enabling starts a MEC coroutine that, after an initial yield,
 * calls the subclass's tick once per effectInterval; disabling kills it. Subclasses query
 * targetsInArea inside tick and can hook onEnableImpl and onDisableImpl.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;

public abstract class PulsingAreaOfEffect<T> : MonoBehaviour, IEffectRadius
{
/// <summary>
/// Static, so it is shared by every instance and every T; its results are read right after each
/// query.
/// </summary>
private static readonly List<Collider2D> overlapCache = new List<Collider2D>();
    
[SerializeField] protected LayerMask effectLayerMask;
[SerializeField] protected float effectInterval;
[SerializeField] protected float effectRadius;

protected Transform trans;

private CoroutineHandle _effectRoutineInstance;
    
    private readonly List<T> cachedTargetList = new List<T>();
private bool wasDisabled;

private ContactFilter2D contactFilter2D;

public float EffectRadius
{
    get => effectRadius;
    set => effectRadius = value;
}

public float EffectInterval
{
    get => effectInterval;
    set => effectInterval = value;
}

public LayerMask EffectLayerMask
{
    get => effectLayerMask;
    set
    {
        effectLayerMask = value;
        contactFilter2D.SetLayerMask(effectLayerMask);
    }
}

public bool IsActive { get; set; } = true;

protected virtual void OnEnable()
{
    // Assigning the property to itself pushes the serialized mask into the contact filter, which
    // the field alone does not update.
    EffectLayerMask = EffectLayerMask;
    wasDisabled     = false;
    trans           = transform;
    _effectRoutineInstance  = Timing.RunCoroutine(effectRoutineNew());
    onEnableImpl();
}

protected virtual void onEnableImpl()
{
}

private IEnumerator<float> effectRoutineNew()
{
yield return float.NegativeInfinity;

while (true)
{
    // Clearing IsActive pauses ticking without stopping the coroutine.
    if (IsActive && !wasDisabled) tick();

    yield return Timing.WaitForSeconds(effectInterval);
}
}

protected abstract void tick();

protected void OnDisable()
{
Timing.KillCoroutines(_effectRoutineInstance);
    
wasDisabled = true;
onDisableImpl();
}

protected virtual void onDisableImpl()
{
}

protected List<T> targetsInArea()
{
return targetsInArea(effectRadius);
}

private List<T> targetsInArea(float radius)
{
    var count = Physics2D.OverlapCircle(trans.position, radius, contactFilter2D, overlapCache);


cachedTargetList.Clear();
// Several colliders on one object can add the same target more than once.
for (var i = 0; i < count; i++)
    if (overlapCache[i].TryGetComponent(out T target))
        cachedTargetList.Add(target);

// Returns the same list on every call, and the next query overwrites it, so callers must not keep
// it.
return cachedTargetList;
}
}
